using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace MivoRa.Session.Bootstrap;

/// The client's bootstrap configuration: the keys to verify the signed directory with, the
/// environment that keeps apart a signature made for staging from one for production, and the
/// fallback sources used when nothing has been fetched yet.
public sealed record BootstrapConfig(IReadOnlyDictionary<string, byte[]> ManifestPublicKeys,
                                     string ManifestEnvironment, IReadOnlyList<string> BootstrapUrls);

/// <summary>The signed directory the client fetches, keeps and serves back.
///
/// <p>It is a <c>IManifestSource</c> like any other, plus the one way in which the client
/// learns of a manifest it has not fetched itself: one <em>handed over</em> by another client
/// through the release service. It goes through the same verification as a fetch, and a manifest
/// that verifies but does not take the stored one forward is ignored rather than failed on — an
/// older signed one is the ordinary case, not an attack.</p></summary>
public sealed class BootstrapRepository(
    Func<string> cacheFile,
    Func<string?> readSeed,
    BootstrapConfig config,
    BootstrapFetch fetch,
    Func<DateTimeOffset>? clock = null) : IManifestSource
{
    /// <summary>How much of a fetched answer is read at all. Both kinds of source are
    /// somebody else's answer: a hostile DNS-over-HTTPS service, or a mirror that went wrong.
    /// Read memory is spent before anything is verified, so the bound belongs on what is read.</summary>
    public const int MaxBodyBytes = 512 * 1024;

    /// <summary>Some public DNS-over-HTTPS services refuse a request without one.</summary>
    public const string MirrorUserAgent = "Mozilla/5.0";

    /// <summary>
    /// This lock is static, so every instance in the process serialises its writes to the cache and
    /// floor files.
    /// </summary>
    private static readonly Lock StoreLock = new();

    private readonly Func<DateTimeOffset> clock = clock ?? (() => DateTimeOffset.UtcNow);

    /// <summary>The handed-over manifest has to be bounded, or a pasted wall of text is
    /// swallowed whole.</summary>
    public const int MaxOfferedChars = 96 * 1024;

    /// <summary>
    /// This is static and shared across instances. It records the last generation announced, not
    /// what is on disk.
    /// </summary>
    public static long StoredGeneration { get; private set; }
    public static event Action<long>? Stored;

    public Task<BootstrapManifest?> LoadLocal(CancellationToken ct = default) => Task.FromResult(ReadLocal(clock()).Best);

    /// What this client is currently holding — the stored manifest, or the configured source
    /// behind it. Nothing proves the data is good, and surfaces that say so need the difference.
    public Task<BootstrapManifest?> LoadHeld(CancellationToken ct) =>
        Task.FromResult(ReadLocal(clock()).Held);

    /// <summary>The signed text that produced <c>LoadLocal</c>'s manifest, for handing over.
    /// From the same read, never a second one: whatever says which manifest a surface shows and
    /// whatever hands that one over have to be seeing the same document.</summary>
    public Task<string?> LoadSigned(CancellationToken ct) =>
        Task.FromResult(ReadLocal(clock()).BestSigned is { } signed
            ? ApiJson.Encode(signed) : null);

    /// <summary>Accepts a signed manifest another client handed over through the release
    /// service. Verification is the whole of the trust test; where it came from is not, so
    /// this is the same decision as a fetch with a paste button instead of sockets.</summary>
    public bool Offer(string signed)
    {
        // The length check comes before any decoding, so an oversized paste costs nothing beyond
        // its string.
        if (signed.Length > MaxOfferedChars)
            throw new ManifestException($"handed-over manifest of {signed.Length} chars, over {MaxOfferedChars}");
        var now = clock();
        var local = ReadLocal(now);
        (var acceptable, var error) = AcceptableIn(signed, now);
        if (acceptable.Count == 0) throw error!;
        // A handover whose every verified manifest has expired is an error to the caller, not a
        // silent false.
        if (acceptable.All(f => now >= f.Manifest.ExpiresAt)) throw new ManifestException("manifest expired");
        var best = ManifestVerifier.Highest(acceptable, now, local.Floor, f => f.Manifest, current: false);
        // An equal or older generation is the ordinary case and returns false without storing.
        if (best is null || best.Manifest.Generation <= (local.Best?.Generation ?? 0)
            || !Keep(best, local, out var failure)) return false;
        // Keep returns true even when storing failed. The manifest was still accepted, so the
        // failure is raised here after that decision.
        if (failure is not null) throw failure;
        return true;
    }

    public async Task<BootstrapManifest> Refresh(CancellationToken ct)
    {
        var now = clock();
        var local = ReadLocal(now);
        Exception? failure = null;

        var sources = local.Mirrors.Select(u => (Url: u, Mirror: true))
            .Concat(local.Apis.Select(u => (Url: u, Mirror: false)));

        // Every source in parallel, and none locks another out.
        var fetched = await Task.WhenAll(sources.Select(async source =>
        {
            string raw;
            try
            {
                // Mirror sources get the DNS JSON Accept header and API sources get plain JSON;
                // see HttpFetch.
                raw = await fetch(source.Url, source.Mirror, ct);
                var (acceptable, error) = await Task.Run(() => AcceptableIn(raw, now), ct);
                // Tasks run concurrently and each one overwrites failure, so the last to finish
                // wins. It is only reported when no source produced anything usable.
                if (error is not null) failure = error;
                // A DoH service or a mirror is a source too: a forged answer is one this verification
                // refuses, and the genuine one may sit in the next source. Only when none of the
                // answers can play does a refusal's reason stand for the fetch.
                return acceptable;
            }
            catch (Exception ex) when (!ct.IsCancellationRequested)
            {
                // One bad mirror must not stop the fetch — every other source may still answer.
                // Unless nothing else does, in which case the reason is the one worth reporting.
                failure = ex is UriFormatException or ArgumentException or InvalidOperationException
                    ? new ManifestException("malformed bootstrap source URL") : ex;
                // An empty list keeps SelectMany working, so one failed source adds nothing and
                // blocks nothing.
                return new List<Found>();
            }
        }));

        var best = ManifestVerifier.Highest(
            fetched.SelectMany(x => x), now, local.Floor, f => f.Manifest, current: false);
        // keepFailure is not thrown here. The fresh manifest is returned even if writing it to
        // disk failed.
        if (best is not null && Keep(best, local, out var keepFailure))
            return best.Manifest;

        // Nothing fresher found this pass. Falling back to what is already here keeps the client
        // working through a passing DPI block even after the new manifests stop reaching it.
        return local.Best ?? throw failure ?? new ManifestException("no valid bootstrap manifest");
    }

    /// Stores what just verified as fresh, announces it, and says so. The one place that decides whether a
    /// verified manifest is kept — the source every manifest arrives at, a handover included, must not keep
    /// some of them and drop others on the floor. Failure comes back instead of being thrown: the fresh
    /// manifest is where the tunnel should be aimed whatever became of keeping it, nobody guards that
    /// announcement against one, and the caller decides how and when the failure reaches someone.
    private bool Keep(Found best, Local local, out Exception? failed)
    {
        failed = null;
        // Only a manifest strictly older than the best one held is refused here, so an equal
        // generation is stored again. Offer screens equal ones out before this point; Refresh does
        // not.
        if (best.Manifest.Generation < (local.Best?.Generation ?? 0)
            || !Store(best.Signed, best.Manifest.Generation, out failed)) return false;
        // Stored fires only when the generation passes the floor, so storing the same generation
        // again announces nothing.
        if (best.Manifest.Generation > local.Floor)
        {
            StoredGeneration = best.Manifest.Generation;
            Stored?.Invoke(StoredGeneration);
        }
        return true;
    }

    private sealed record Local(long Floor, BootstrapManifest? Best, SignedManifest? BestSigned,
                                BootstrapManifest? Held, List<string> Mirrors, List<string> Apis);

    private sealed record Found(SignedManifest Signed, BootstrapManifest Manifest);

    /// <summary>Every manifest in a blob of text that verifies, with the reason for the last that does not.</summary>
    private (List<Found> Acceptable, Exception? Error) AcceptableIn(string text, DateTimeOffset now)
    {
        Exception? error = null;
        var acceptable = new List<Found>();
        Manifests(text, signed =>
        {
            try
            {
                acceptable.Add(new(signed, ManifestVerifier.Acceptable(signed, config.ManifestPublicKeys,
                                                                       config.ManifestEnvironment, now)));
                return true;
            }
            catch (ManifestException ex) { error = ex; return false; }
        });
        // This covers text where neither decoding nor the scan found any candidate, so no
        // verification error was ever recorded.
        if (acceptable.Count == 0 && error is null) error = new ManifestException("malformed signed manifest");
        return (acceptable, error);
    }

    private Local ReadLocal(DateTimeOffset now)
    {
        var keys = config.ManifestPublicKeys;
        var environment = config.ManifestEnvironment;
        // The holding side decodes this shape only, never with the scan
        // guard: a peer's quoted object must never replace the manifest this
        // client is using. The guard is for getting into a blob.
        var signed = Read(() => File.ReadAllText(cacheFile()));
        // The seed goes through the same tolerant decode. An unreadable cache or seed becomes null
        // and is dropped here.
        var all = new[] { signed, Read(readSeed) }.OfType<SignedManifest>().ToList();
        // Only what verifies counts: a readable file full of garbage must not raise the floor or
        // shadow the seed, and a record whose signature does not match its own content is skipped.
        BootstrapManifest? Open(SignedManifest s)
        {
            try { return ManifestVerifier.Acceptable(s, keys, environment, now); }
            catch (ManifestException) { return null; }
        }
        long Generation(SignedManifest s)
        {
            try { return ManifestVerifier.Authentic(s, keys, environment).Generation; }
            catch (ManifestException) { return 0; }
        }
        var stored = signed is null ? null : Open(signed);
        Found? Usable(SignedManifest s)
        {
            var m = Open(s);
            return m is null ? null : new Found(s, m);
        }
        var found = all.Select(Usable).OfType<Found>().ToList();
        var held = found.Select(f => f.Manifest).ToList();
        // An unverifiable file must not count toward the floor: a signed document of the right
        // shape but from elsewhere is worth exactly as much as one from an attacker.
        var floor = Math.Max(PersistedFloor(), all.Count == 0 ? 0 : all.Max(Generation));
        var best = ManifestVerifier.Highest(found, now, floor, f => f.Manifest, current: false);
        var heldManifest = ManifestVerifier.Highest(held, now, floor, m => m, current: true);
        // An expired manifest is held only when it is the stored one.
        if (heldManifest is not null && heldManifest != stored && now >= heldManifest.ExpiresAt) heldManifest = null;
        // Configured URLs come first and Distinct keeps first-seen order. Mirror URLs taken from
        // verified manifests must pass IsHttps.
        var mirrors = config.BootstrapUrls.Concat(held.SelectMany(m => m.MirrorUrls).Where(ManifestVerifier.IsHttps))
                                  .Distinct().ToList();
        var apis = held.SelectMany(m => m.ApiUrls)
                           .Select(u => u.TrimEnd('/') + "/v1/bootstrap").Distinct().ToList();
        return new(floor, best?.Manifest, best?.Signed, heldManifest, mirrors, apis);
    }

    private string FloorFile() => cacheFile() + ".floor";

    private long PersistedFloor()
    {
        // A missing, unreadable or unparsable floor file counts as 0 and lowers nothing.
        try { return long.TryParse(File.ReadAllText(FloorFile()).Trim(), out var n) ? n : 0; }
        catch (IOException) { return 0; }
        catch (UnauthorizedAccessException) { return 0; }
    }

    // The cache and the floor ride along together: the floor alone would brick the client (it
    // rejects everything below it) while an older manifest alone would be the downgrade.
    private bool Store(SignedManifest signed, long generation, out Exception? failed)
    {
        lock (StoreLock)
        {
            failed = null;
            // Nothing below the persisted floor is written back.
            if (generation < PersistedFloor()) return false;
            // The floor is written before the cache, and ?? skips the cache write if the floor
            // write fails. If the floor is written but the cache is not, failed is set and the
            // method still returns true. The floor then protects against downgrade while the older
            // cache stays readable.
            failed = Write(FloorFile(), generation.ToString()) ?? Write(cacheFile(), ApiJson.Encode(signed));
            return true;
        }
    }

    private static Exception? Write(string file, string text)
    {
        var tmp = file + ".tmp";
        try
        {
            using (var stream = new FileStream(tmp, FileMode.Create, FileAccess.Write))
            {
                stream.Write(Encoding.UTF8.GetBytes(text));
                stream.Flush(true);
            }
            // The text is written to a .tmp file, flushed to disk, then moved over the target. A
            // reader sees the old file or the new one, never a half-written one.
            File.Move(tmp, file, overwrite: true);
            return null;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Only IOException from the cleanup is swallowed. The original exception is still the
            // one returned.
            try { File.Delete(tmp); } catch (IOException) { }
            return ex;
        }
    }

    private static SignedManifest? Read(Func<string?> readText)
    {
        // No seed configured reads as no seed, like an unreadable file.
        try { return readText() is { } text ? ApiJson.Decode<SignedManifest>(text) : null; }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException)
        {
            return null;
        }
    }

    /// <summary>Every signed manifest in <paramref name="body"/>, as delivered.
    ///
    /// <p>A blob that decodes whole is one manifest. A blob that does not even decode is still
    /// read, by scanning it for manifest tokens wherever they appear.</p></summary>
    public static List<SignedManifest> Manifests(string body, Func<SignedManifest, bool> accept)
    {
        SignedManifest signed;
        try { signed = ApiJson.Decode<SignedManifest>(body); }
        catch (JsonException) { return ManifestToken.Manifests(body, accept); }
        // A whole-document decode yields at most one manifest, and accept decides whether it is
        // listed.
        return accept(signed) ? [signed] : [];
    }

    /// <summary>A bounded read: a source that decides it has an unbounded amount to say must
    /// not cost this client its memory.</summary>
    public static BootstrapFetch HttpFetch(HttpClient http) => async (url, mirror, ct) =>
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, url);
        if (mirror)
        {
            // TryAddWithoutValidation lets the header value go through without HttpClient's header
            // parsing.
            request.Headers.TryAddWithoutValidation("User-Agent", MirrorUserAgent);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/dns-json"));
        }
        else request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        // Headers first and the body by hand, so the read stays within the bound.
        using var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct);
        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException($"bootstrap source returned {(int)response.StatusCode}");
        // The body is read with the MaxBodyBytes bound. Content-Length is not relied on, because
        // the response was taken at headers only.
        return await HttpBodies.ReadBounded(response.Content, MaxBodyBytes, ct);
    };
}
