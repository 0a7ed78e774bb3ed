using System.Text.RegularExpressions;
using Sentry;

namespace MivoRa.Observability;

/// <summary>
/// Timed actions as Sentry transactions; without a started SDK they are no-ops.
/// </summary>
public static class Tracing
{
    public static ITransactionTracer Action(string name) => SentrySdk.StartTransaction(name, "action");

    public static void Mark(ITransactionTracer action, string key, string value) => action.SetTag(key, value);

    public static void Fail(ITransactionTracer action, Exception exception) => action.Finish(exception);

    /// <summary>
    /// The request's route, with identifiers in the path replaced so that one route groups all
    /// calls to it: "DELETE /v1/connections/{id}".
    /// </summary>
    public static string Route(HttpMethod method, Uri uri) =>
        $"{method} {Regex.Replace(uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString, @"(?<=/)(?!v\d+(/|$))[^/]*\d[^/]*", "{id}")}";
}

/// <summary>
/// A run of failures of one operation, ended by a success: only the first failure of a run is
/// reported, the others leave breadcrumbs, and the success that ends a run is reported once with
/// the number of failures it took.
/// </summary>
public sealed class FailureSeries
{
    private readonly string _operation;
    private int _failures;

    private FailureSeries(string operation)
    {
        _operation = operation;
    }

    public static FailureSeries Reporting(string operation) => new(operation);

    public void Failed(Exception failure, string operation, string result)
    {
        var tags = new Dictionary<string, string> { ["result"] = result };
        if (Interlocked.Increment(ref _failures) == 1)
        {
            Observability.Reporting.Failure(failure.Message, operation, tags, exception: failure, level: SentryLevel.Warning);
        }
        else
        {
            Observability.Reporting.Breadcrumb(failure.Message, operation, tags, BreadcrumbLevel.Warning);
        }
    }

    public void Recovered(IReadOnlyDictionary<string, string> details)
    {
        int failures = Interlocked.Exchange(ref _failures, 0);
        if (failures > 0)
        {
            Observability.Reporting.Failure($"{_operation} recovered after {failures} failure(s)", _operation, details,
                level: SentryLevel.Info);
        }
    }
}
