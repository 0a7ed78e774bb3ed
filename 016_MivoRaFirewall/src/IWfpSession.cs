using System;

namespace MivoRa.Firewall;

public enum FilterAction
{
    Permit,
    Block,
}

public enum FilterLayer
{
    ConnectV4,
    ConnectV6,
    BindV4,
    BindV6,
    ListenV4,
    ListenV6,
}

internal interface IWfpSession : IDisposable
{
    void Begin();
    void Commit();
    void Abort();

    void AddProviderAndSublayer();
    /// <summary>
    /// Returns the engine's filter id, which is the value DeleteFilter takes.
    /// </summary>
    ulong AddFilter(FilterSpec filter);
    void DeleteFilter(ulong id);
}
