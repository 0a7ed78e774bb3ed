using MivoRa.Observability;
using Sentry;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>
/// Leaves a breadcrumb for each API request with its route and answer, and reports a request of a
/// series that reached another address after the first answered with a gateway failure.
/// </summary>
public sealed class ApiTracingHandler(HttpMessageHandler innerHandler) : DelegatingHandler(innerHandler)
{
    /// <summary>Marks a request as one of a series whose recovery is worth a report.</summary>
    public static readonly HttpRequestOptionsKey<bool> Series = new("mivora.api.series");

    public static void Recovered(string route, string failedUrl, int failedStatus, string url) =>
        Reporting.Failure($"{route} recovered on {url}", "api", new Dictionary<string, string>
        {
            ["api.failed_url"] = failedUrl,
            ["api.failed_status"] = failedStatus.ToString(),
            ["api.url"] = url,
        }, level: SentryLevel.Info);

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        string route = Tracing.Route(request.Method, request.RequestUri!);
        try
        {
            HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
            Reporting.Breadcrumb($"{route} {(int)response.StatusCode}", "http");
            return response;
        }
        catch (Exception e)
        {
            Reporting.Breadcrumb($"{route} failed: {e.GetType().Name}", "http", level: BreadcrumbLevel.Warning);
            throw;
        }
    }
}
