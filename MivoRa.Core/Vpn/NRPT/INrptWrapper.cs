/*
 * Creates a rule from DNS server addresses, or deletes it.
 */
namespace MivoRa.Vpn.NRPT;

public interface INrptWrapper
{
    bool CreateRule(IReadOnlyCollection<string> dnsServers);
    bool DeleteRule();
}
