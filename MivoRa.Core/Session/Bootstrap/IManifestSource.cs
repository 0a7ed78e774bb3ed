namespace MivoRa.Session.Bootstrap;

/// <summary>Where the client gets a usable signed manifest.</summary>
public interface IManifestSource
{
    /// <summary>A manifest built into the app or held on disk — used when no manifest has been fetched yet.</summary>
    Task<BootstrapManifest?> LoadLocal(CancellationToken ct);

    /// <summary>Fetches, verifies and keeps the newest manifest; returns the newest usable one, or null if none came back.</summary>
    Task<BootstrapManifest?> Refresh(CancellationToken ct);

    /// <summary>What is held now, without a network call. By default the local manifest.</summary>
    Task<BootstrapManifest?> LoadHeld(CancellationToken ct) => LoadLocal(ct);

    /// <summary>The encoded signed manifest this source would verify, when it keeps one. By default none.</summary>
    Task<string?> LoadSigned(CancellationToken ct) => Task.FromResult<string?>(null);

    /// <summary>Offers a signed manifest read from elsewhere; whether it is taken is the source's choice. By default it is not.</summary>
    bool Offer(string signed) => false;
}
