/*
 * Declares a check for insecure Wi-Fi and an event that reports network changes to subscribers.
 */
using System;

namespace MivoRa.Client.UnsecureWifiDetection.Contracts;

public interface INetworkClient
{
    event EventHandler<WifiChangeEventArgs>? WifiChangeDetected;
        
    void CheckForInsecureWiFi();
}
