using MivoRa.Firewall.Native;
using System.Net;

namespace MivoRa.Firewall;

/// <summary>
/// The kill switch, as objects: one WFP session carrying the suite's
/// provider, its sublayer and the filters <see cref="FilterRules.Build"/>
/// states. Every change reinstalls the lot in one transaction — the filter
/// set is published whole and never half-updated.
/// </summary>
public sealed class WfpFirewall : IFirewall
{
    private readonly Func<IWfpSession> open;

    public WfpFirewall() : this(WfpSession.Open) { }

    internal WfpFirewall(Func<IWfpSession> open)
    {
        this.open = open;
    }

    private readonly System.Threading.Lock gate = new();
    private IWfpSession? session;
    private IReadOnlyList<FilterSpec> engaged = [];
    private List<ulong> ids = [];

    public void Engage(
        IReadOnlyCollection<IPAddress> allowed,
        ulong tunnelLuid,
        LoopbackGuard? guard = null,
        string? resolverApp = null)
    {
        var specs = FilterRules.Build(allowed, tunnelLuid, guard, resolverApp);
        using var _ = gate.EnterScope();
        // Identical filters are already installed.
        if (session is not null && engaged.SequenceEqual(specs)) return;
        // True when this call opens the session; only then is the provider and sublayer added, and
        // only then may a failure dispose the session.
        var fresh = session is null;
        var holder = session ?? open();
        // A failed Begin on an existing session leaves it and the installed filters untouched.
        try { holder.Begin(); }
        catch { if (fresh) holder.Dispose(); throw; }
        var installed = new List<ulong>(specs.Count);
        try
        {
            if (fresh)
                holder.AddProviderAndSublayer();
            // Old filters are deleted in the same transaction that adds the new ones, so a commit
            // swaps the set at once and an abort keeps the old one.
            foreach (var id in ids)
                holder.DeleteFilter(id);
            foreach (var spec in specs)
                installed.Add(holder.AddFilter(spec));
            holder.Commit();
        }
        catch
        {
            // Abort failing must not hide the original exception.
            try { holder.Abort(); } catch { /* the session is going anyway */ }
            if (fresh) holder.Dispose();
            throw;
        }
        // State is updated only after Commit, so a throw leaves session, ids and engaged
        // describing what is still installed.
        session = holder;
        ids = installed;
        engaged = specs;
    }

    public void Release()
    {
        using var _ = gate.EnterScope();
        // Filters are not deleted one by one; they are left to go with the session.
        session?.Dispose();
        session = null;
        ids = [];
        engaged = [];
    }

    public void Dispose() => Release();
}
