namespace MivoRa.Client.UI.Main.Widgets.Contracts;

/// <summary>A widget shown at the foot of the sidebar.</summary>
public interface ISideFooterWidget;
