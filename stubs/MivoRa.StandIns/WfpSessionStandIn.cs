// Stands in for the Windows Filtering Platform session under WfpFirewall (fwpuclnt.dll, a dynamic
// engine session): it keeps the filters it is given. Filters change only inside a transaction and
// take effect at its commit; an abort drops the changes; closing the session drops every filter.
using MivoRa.Firewall;
using MivoRa.Firewall.Native;

namespace MivoRa.StandIns;

public sealed class WfpSessionStandIn : IWfpSession
{
    private readonly Dictionary<ulong, FilterSpec> committed = [];
    private Dictionary<ulong, FilterSpec>? open;
    private ulong lastId;

    public bool HasSublayer { get; private set; }
    public int Commits { get; private set; }
    public bool Closed { get; private set; }
    public IReadOnlyCollection<FilterSpec> Filters => committed.Values;

    public void Begin()
    {
        if (Closed || open is not null) throw new InvalidOperationException("no new transaction here");
        open = new(committed);
    }

    public void Commit()
    {
        var changed = Open();
        committed.Clear();
        foreach (var (id, filter) in changed) committed[id] = filter;
        open = null;
        Commits++;
    }

    public void Abort()
    {
        Open();
        open = null;
    }

    public void AddProviderAndSublayer()
    {
        Open();
        HasSublayer = true;
    }

    public ulong AddFilter(FilterSpec filter)
    {
        if (!HasSublayer) throw new InvalidOperationException("no sublayer");
        // Encoded as the engine gets it, so a filter the engine would refuse is refused here.
        WfpEncoding.Layer(filter.Layer);
        WfpEncoding.Conditions(filter);
        Open()[++lastId] = filter;
        return lastId;
    }

    public void DeleteFilter(ulong id)
    {
        if (!Open().Remove(id)) throw new InvalidOperationException($"no filter {id}");
    }

    public void Dispose()
    {
        Closed = true;
        open = null;
        committed.Clear();
    }

    private Dictionary<ulong, FilterSpec> Open() => open ?? throw new InvalidOperationException("no transaction");
}
