using MivoRa.Update.Contracts;
using MivoRa.Update.Files.Downloadable;

namespace MivoRa.Tests.Updates;

public class DownloadTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("update").FullName;
    private readonly FileServer _server = new();

    public void Dispose()
    {
        _server.Dispose();
        Directory.Delete(_dir, true);
    }

    private string Target => Path.Combine(_dir, "MivoRaSetup.exe");

    private string Partial => Target + DownloadableFile.PartialSuffix;

    private Task<HttpValidator?> Download(long? size = null, HttpValidator? refused = null,
        CancellationToken cancellationToken = default, TimeProvider? time = null) =>
        new SafeDownloadableFile(new DownloadableFile(() => new SocketsHttpHandler(), time ?? new ScaledTime(0.1)))
            .Download(_server.Url, Target, size ?? _server.Body.Length, refused, cancellationToken);

    private void Downloaded(params string[] requests)
    {
        Assert.Equal(_server.Body, File.ReadAllBytes(Target));
        Assert.False(File.Exists(Partial));
        Assert.False(File.Exists(Partial + DownloadableFile.ValidatorSuffix));
        Assert.Equal(requests, _server.Requests);
        _server.Requests.Clear();
    }

    private static string Resumed(long at, string etag = "\"v1\"") => $"bytes={at}- {etag}";

    private async Task<T> Fails<T>(long? size = null, HttpValidator? refused = null) where T : Exception
    {
        var error = await Assert.ThrowsAsync<AppUpdateException>(() => Download(size, refused));
        Assert.Equal("Failed to download update", error.Message);
        return Assert.IsType<T>(error.InnerException);
    }

    [Fact]
    public async Task DownloadsWholeResumesACutRestartsAStalePartialAndNamesItsErrors()
    {
        Assert.Equal(new HttpValidator("\"v1\"", null), await Download());
        Downloaded("");

        _server.Script.Enqueue("cut");
        await Download();
        Downloaded("", Resumed(_server.Body.Length / 2));

        // A partial file of another copy: If-Range brings the whole file with 200.
        File.WriteAllBytes(Partial, new byte[1000]);
        new HttpValidator("\"v0\"", null).Save(Partial + DownloadableFile.ValidatorSuffix);
        await Download();
        Downloaded(Resumed(1000, "\"v0\""));

        var size = await Fails<UpdateNetworkFailure>(size: _server.Body.Length + 1);
        Assert.Equal(("size", false), (size.Result, size.Retryable));

        File.WriteAllBytes(Partial, new byte[1000]);
        var known = await Fails<AppUpdateException>(refused: new HttpValidator("\"v1\"", null));
        Assert.Equal("sha256_mismatch_known", known.Kind);
        Assert.False(File.Exists(Partial));
        Assert.False(File.Exists(Target));

        // Cancelled while the server holds the rest back (the real stall bound is far away).
        using var cancel = new CancellationTokenSource();
        _server.Stalled = cancel.Cancel;
        _server.Script.Enqueue("stall");
        await Assert.ThrowsAnyAsync<OperationCanceledException>(
            () => Download(cancellationToken: cancel.Token, time: TimeProvider.System));
    }

    [Fact]
    public async Task StallsAndRetryableStatusesAreRetriedOthersAreNot()
    {
        _server.Script.Enqueue("stall");
        _server.Script.Enqueue("503");
        await Download();
        int half = _server.Body.Length / 2;
        Downloaded("", Resumed(half), Resumed(half));

        // 416 for a range the file has: the partial file goes, and the next attempt starts over.
        File.WriteAllBytes(Partial, new byte[1000]);
        _server.Script.Enqueue("416");
        await Download();
        Downloaded("bytes=1000-", "");

        _server.Script.Enqueue("404");
        var missing = await Fails<UpdateNetworkFailure>();
        Assert.Equal(("http_404", false), (missing.Result, missing.Retryable));
    }

    [Fact]
    public async Task ValidatorsTellCopiesApart()
    {
        // A 206 naming another copy than the partial file's: discarded, restarted from the top.
        _server.Script.Enqueue("cut");
        _server.Script.Enqueue("ignore-if-range");
        Assert.Equal(new HttpValidator("\"v2\"", null), await Download());
        Downloaded("", Resumed(_server.Body.Length / 2), "");

        HttpValidator tag = new("\"a\"", "Mon, 01 Jan 2024 00:00:00 GMT");
        Assert.True(tag.SameAs(new("\"a\"", null)));
        Assert.False(tag.SameAs(new("\"a\"", "Tue, 02 Jan 2024 00:00:00 GMT")));
        Assert.Null(new HttpValidator("\"a\"", null).SameAs(new(null, tag.LastModified)));
        Assert.Equal("\"a\"", tag.IfRange);

        // A weak entity tag names no copy; a validator file that names nothing is none.
        using HttpResponseMessage weak = new() { Content = new ByteArrayContent([]) };
        weak.Headers.ETag = new("\"w\"", isWeak: true);
        Assert.Null(HttpValidator.Of(weak));
        var held = Path.Combine(_dir, "held");
        File.WriteAllText(held, "{}");
        Assert.Null(HttpValidator.Load(held));
        File.WriteAllText(held, "{");
        Assert.Null(HttpValidator.Load(held));
    }
}
