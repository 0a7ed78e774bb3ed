namespace MivoRa.Session.Bootstrap;

/// <summary>Fetches the body at a bootstrap URL.</summary>
public delegate Task<string> BootstrapFetch(string url, bool mirror, CancellationToken ct);
