/*
 * Disposable session with transaction control, adding a provider, sublayer and filters, and
 * deleting filters by id.
 */
using System;

namespace MivoRa.Firewall;

internal interface IWfpSession : IDisposable
{
    void Begin();
    void Commit();
    void Abort();

    void AddProviderAndSublayer();
    ulong AddFilter(FilterSpec filter);
    void DeleteFilter(ulong id);
}
