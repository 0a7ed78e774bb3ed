/*
 * Sealed profile-icon user control built on ProfileIconUserControl, with its visual tree defined
 * in the paired XAML markup.
 */
using MivoRa.Client.Common.UI.Assets.Icons.Base;
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;
using System.Runtime.CompilerServices;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Navigation;
namespace MivoRa.Client.Common.UI.Assets.Icons.Profiles
{
    public sealed partial class BusinessProfileIcon : ProfileIconUserControl
    {
        public BusinessProfileIcon()
        {
            // Loads the XAML markup and creates its named elements, so they exist only after this
            // call.
            InitializeComponent();
        }
    }
}
