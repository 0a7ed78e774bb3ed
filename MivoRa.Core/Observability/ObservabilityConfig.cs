using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using MivoRa.Configurations.Defaults;

namespace MivoRa.Observability;

/// <param name="Dsn">Where reports go; null sends none.</param>
public sealed record ObservabilityConfig(string? Dsn)
{
    private static readonly Lazy<ObservabilityConfig> _current = new(() => Read(ApiEnvironments.FilePath));

    /// <summary>
    /// From the <c>sentry_dsn</c> of the environment file; no file, no DSN.
    /// </summary>
    public static ObservabilityConfig Current => _current.Value;

    /// <summary>
    /// Reports are filed under the environment the manifests are signed for.
    /// </summary>
    public static string Environment => ApiEnvironments.Current.ManifestEnvironment;

    public static ObservabilityConfig Read(string path) => new(ApiEnvironments.Setting(path, "sentry_dsn"));
}

public static class LocalLog
{
    /// <summary>
    /// The folder stops inheriting its parent's access: only SYSTEM, the Administrators and the
    /// account running this process (the signed-in user for the client) keep full control.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static void Restrict(string folder)
    {
        var security = new DirectorySecurity();
        security.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);
        foreach (IdentityReference who in new IdentityReference[]
        {
            new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
            new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
            WindowsIdentity.GetCurrent().User!,
        })
        {
            security.AddAccessRule(new FileSystemAccessRule(who, FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None,
                AccessControlType.Allow));
        }

        new DirectoryInfo(folder).SetAccessControl(security);
    }
}
