using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;

namespace MivoRa.Client.Common.UI.Automation;

/// <summary>Shows a custom control to screen readers as a custom control, named by its type.</summary>
public class CustomControlAutomationPeer(FrameworkElement owner) : FrameworkElementAutomationPeer(owner)
{
    protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Custom;

    protected override string GetClassNameCore() => Owner.GetType().Name;
}
