using System.Net.Sockets;

namespace MivoRa.Session.Vpn;

/// <summary>
/// How one connection ended, as the value a connect attempt returns. Deliberately not an
/// exception: callers map these *values* to their exit codes.
/// </summary>
public abstract record Connect
{
    /// <summary>
    /// The tunnel was established on the chosen index with its verified proof.
    /// </summary>
    public sealed record Up(int Index, Verified Verified) : Connect;

    /// <summary>
    /// The tunnel ended, with the reason and a diagnostic text.
    /// `EgressUnanswered` counts unanswered egress probes; it defaults to 0.
    /// </summary>
    public sealed record Down(TunnelEndReason Reason, string Diagnostic, int EgressUnanswered = 0)
        : Connect;
}
