/*
 * Event data holding a network name and whether it is secure, both fixed at construction.
 */
namespace MivoRa.Client.UnsecureWifiDetection.Contracts;

public class WifiChangeEventArgs(string name, bool isSecure)
{
    public string Name { get; } = name;
    public bool IsSecure { get; } = isSecure;
}
