using Microsoft.Win32;
using MivoRa.OperatingSystems.NRPT.Contracts;

namespace MivoRa.OperatingSystems.NRPT.Installers;

/// <summary>
/// The NRPT rule as the DNS client reads it from its local policy key: the namespace "." (every
/// name) answered by the generic DNS servers, ';'-separated. Off Windows there is no rule to set.
/// </summary>
public class NrptInvoker : INrptInvoker
{
    private const string RuleKey = @"SYSTEM\CurrentControlSet\Services\Dnscache\Parameters\DnsPolicyConfig\MivoRa";
    // ConfigOptions 8: the rule names generic DNS servers.
    private const int GenericDnsServers = 8;

    public bool CreateRule(string dnsServers)
    {
        if (!OperatingSystem.IsWindows()) return false;
        try
        {
            using var key = Registry.LocalMachine.CreateSubKey(RuleKey);
            key.SetValue("Version", 2, RegistryValueKind.DWord);
            key.SetValue("Name", new[] { "." }, RegistryValueKind.MultiString);
            key.SetValue("GenericDNSServers", dnsServers, RegistryValueKind.String);
            key.SetValue("ConfigOptions", GenericDnsServers, RegistryValueKind.DWord);
            key.SetValue("IPSECCARestriction", "", RegistryValueKind.String);
        }
        catch (Exception e) when (Refused(e)) { return false; }
        return true;
    }

    public bool DeleteRule()
    {
        if (!OperatingSystem.IsWindows()) return false;
        try { Registry.LocalMachine.DeleteSubKeyTree(RuleKey, false); }
        catch (Exception e) when (Refused(e)) { return false; }
        return true;
    }

    private static bool Refused(Exception e) => e is UnauthorizedAccessException or IOException or System.Security.SecurityException;
}
