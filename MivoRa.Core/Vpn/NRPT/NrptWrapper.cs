/*
 * Passes NRPT rule changes to an invoker, joining DNS servers with semicolons.
 */
using MivoRa.OperatingSystems.NRPT.Contracts;

namespace MivoRa.Vpn.NRPT;

public class NrptWrapper(INrptInvoker nrptInvoker) : INrptWrapper
{
    public bool CreateRule(IReadOnlyCollection<string> dnsServers)
    {
        var concatenatedServers = string.Join(";", dnsServers);

        // An empty or blank joined list skips the invoker and returns false.
        return string.IsNullOrWhiteSpace(concatenatedServers) is false && nrptInvoker.CreateRule(concatenatedServers);
    }

    public bool DeleteRule()
    {
        return nrptInvoker.DeleteRule();
    }
}
