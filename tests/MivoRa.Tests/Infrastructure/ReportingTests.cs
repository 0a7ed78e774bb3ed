using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using MivoRa.Observability;
using Sentry;

namespace MivoRa.Tests.Infrastructure;

[Collection("Reporting")]
public class ReportingTests
{
    private sealed class Refusal(bool reportable, string message) : Exception(message), IReported
    {
        public IReadOnlyDictionary<string, string> Tags => new Dictionary<string, string> { ["network.verdict"] = "clock" };
        public IReadOnlyList<string> Fingerprint => ["network", "clock"];
        public bool Reportable => reportable;
    }

    [Fact]
    public async Task EventsNotReportableAreDroppedAndTheOthersSentWithTheirTags()
    {
        // Binding to port 0 yields a free port. It is then released for HttpListener, which cannot
        // choose one itself.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener { Prefixes = { $"http://127.0.0.1:{port}/" } };
        server.Start();
        var bodies = new List<string>();
        // Stands in for the Sentry endpoint. It keeps every request body and unzips gzip bodies
        // first.
        _ = Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var context = await server.GetContextAsync();
                Stream body = context.Request.InputStream;
                if (context.Request.Headers["Content-Encoding"] == "gzip") body = new GZipStream(body, CompressionMode.Decompress);
                var text = await new StreamReader(body).ReadToEndAsync();
                lock (bodies) bodies.Add(text);
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        });

        var cache = Directory.CreateTempSubdirectory("sentry").FullName;
        try
        {
            Reporting.Start(ProcessKind.Client, new ObservabilityConfig($"http://key@127.0.0.1:{port}/1"), null,
                AppVersion.Of(new Version(1, 2)), "local", cache);
            Assert.True(SentrySdk.IsEnabled);
            // A reportable event gets a real, non-empty id.
            Assert.NotEqual(SentryId.Empty, Reporting.Report(new Refusal(true, "filed-one"), "connect", SentryLevel.Error));
            Reporting.Report(new Refusal(false, "dropped-one"), "connect", SentryLevel.Error);
            // Flushed before Close so the envelope reaches the listener before the bodies are
            // read.
            await SentrySdk.FlushAsync(TimeSpan.FromSeconds(10));
        }
        finally
        {
            SentrySdk.Close();
            Directory.Delete(cache, true);
        }

        string all;
        lock (bodies) all = string.Join("\n", bodies);
        Assert.Contains("filed-one", all);
        Assert.Contains("\"network.verdict\":\"clock\"", all);
        // Version 1.2 is reported as 1.2.0.
        Assert.Contains("1.2.0", all);
        // An event that is not reportable is dropped before anything is sent.
        Assert.DoesNotContain("dropped-one", all);
    }
}
