using static System.Environment;

namespace MivoRa.Configurations.Defaults;

/// <summary>
/// On Windows the service keeps its files under ProgramData and the client under the user's
/// LocalAppData; elsewhere both live under ~/.mivora.
/// </summary>
public static class DefaultConfiguration
{
    public static string ServiceLogsFolder => Path.Combine(ServiceFolder, "Logs");

    public static string ServiceSettingsFilePath => Path.Combine(ServiceFolder, "ServiceSettings.json");

    public static string ClientLogsFolder => Path.Combine(ClientFolder, "Logs");

    public static string StorageFolder => Path.Combine(ClientFolder, "Storage");

    private static string ServiceFolder => OperatingSystem.IsWindows()
        ? Path.Combine(GetFolderPath(SpecialFolder.CommonApplicationData), "MivoRa")
        : Path.Combine(GetFolderPath(SpecialFolder.UserProfile), ".mivora", "service");

    private static string ClientFolder => OperatingSystem.IsWindows()
        ? Path.Combine(GetFolderPath(SpecialFolder.LocalApplicationData), "MivoRa")
        : Path.Combine(GetFolderPath(SpecialFolder.UserProfile), ".mivora", "client");
}
