namespace MivoRa.OperatingSystems.NRPT.Contracts;

/// <summary>Sets and removes the client's name resolution policy (NRPT) rule.</summary>
public interface INrptInvoker
{
    /// <summary>Sends every name to <paramref name="dnsServers"/>, joined by ';'; whether it was set.</summary>
    bool CreateRule(string dnsServers);
    bool DeleteRule();
}
