using MivoRa.Client.Common.UI.Assets.Icons.Base;

namespace MivoRa.Client.Common.UI.Assets.Icons.PathIcons
{
    /// <summary>A closed padlock: protected.</summary>
    public partial class LockFilled() : CustomPathIcon("M5,7 V5 A3,3 0 0 1 11,5 V7 H12 V15 H4 V7 Z M6.5,7 H9.5 V5 A1.5,1.5 0 0 0 6.5,5 Z");

    /// <summary>An open padlock: unprotected.</summary>
    public partial class LockOpenFilled2() : CustomPathIcon("M9,7 V4 A3,3 0 0 1 15,4 V6 H13.5 V4 A1.5,1.5 0 0 0 10.5,4 V7 H12 V15 H2 V7 Z");
}
