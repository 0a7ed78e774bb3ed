namespace MivoRa.Session.Vpn;

/// <summary>
/// A verified upstream exit identity for the current tunnel. Holding one of these is the type-level
/// guarantee that verification succeeded.
/// </summary>
public sealed record Verified(string ExitIp);

/// <summary>
/// A decoded connection trace.
/// </summary>
public abstract record Trace
{
    /// <summary>The exit traced to.</summary>
    public sealed record Exit(string Ip) : Trace;

    /// <summary>
    /// Foreign, Unserved and Refused carry no data; only which case was decoded matters.
    /// </summary>
    public sealed record Foreign : Trace;

    public sealed record Unserved : Trace;

    public sealed record Refused : Trace;
}
