using Sentry;

namespace MivoRa.Observability;

public enum ProcessKind
{
    Client,
    Service,
}

/// <summary>
/// A failure that carries its own grouping, and says whether it is worth an event at all.
/// </summary>
public interface IReported
{
    IReadOnlyDictionary<string, string> Tags { get; }

    IReadOnlyList<string> Fingerprint { get; }

    /// <summary>
    /// Read while the event is built: false drops it.
    /// </summary>
    bool Reportable { get; }
}

/// <summary>
/// The release name events carry: major.minor.build.
/// </summary>
public sealed record AppVersion(string Text)
{
    public static AppVersion Of(Version version) =>
        new($"{version.Major}.{version.Minor}.{Math.Max(version.Build, 0)}");

    public override string ToString() => Text;
}

/// <summary>
/// Crash and failure reports over Sentry. Until <see cref="Start"/> is given a DSN the SDK is
/// never initialised, so every call here is a no-op and nothing is sent anywhere.
/// </summary>
public static class Reporting
{
    public static void Start(ProcessKind process, ObservabilityConfig config, string? apiUrl, AppVersion version,
        string environment, string cacheDirectory)
    {
        // Not even a DSN the process environment (SENTRY_DSN) names is used without one here.
        if (string.IsNullOrEmpty(config.Dsn))
        {
            return;
        }

        SentrySdk.Init(options =>
        {
            options.Dsn = config.Dsn;
            options.Release = version.ToString();
            options.Environment = environment.Length > 0 ? environment : null;
            options.CacheDirectoryPath = cacheDirectory;
            // Runs while the event is captured, inside the Report call, so a flag raised for the
            // length of that call is what is read here.
            options.SetBeforeSend(e => e.Exception is IReported { Reportable: false } ? null : e);
        });
        SentrySdk.ConfigureScope(scope =>
        {
            scope.SetTag("process", process.ToString());
            if (apiUrl is not null)
            {
                scope.SetTag("api.url", apiUrl);
            }
        });
    }

    public static void Breadcrumb(string message, string category,
        IReadOnlyDictionary<string, string>? data = null, BreadcrumbLevel level = BreadcrumbLevel.Info) =>
        SentrySdk.AddBreadcrumb(message, category, null, data?.ToDictionary(), level);

    public static SentryId Report(Exception exception, string operation, SentryLevel level) =>
        SentrySdk.CaptureException(exception, scope =>
        {
            scope.Level = level;
            scope.SetTag("operation", operation);
            if (exception is IReported reported)
            {
                scope.SetTags(reported.Tags);
                scope.SetFingerprint(reported.Fingerprint);
            }
        });

    /// <summary>
    /// A failure that is not (only) an exception: a message with its own tags and grouping.
    /// </summary>
    public static SentryId Failure(string message, string operation, IReadOnlyDictionary<string, string>? tags = null,
        IReadOnlyDictionary<string, object?>? extra = null, Exception? exception = null,
        IReadOnlyList<string>? fingerprint = null, SentryLevel level = SentryLevel.Error) =>
        SentrySdk.CaptureEvent(new SentryEvent(exception) { Message = message, Level = level }, scope =>
        {
            scope.SetTag("operation", operation);
            if (tags is not null)
            {
                scope.SetTags(tags);
            }

            foreach (var (key, value) in extra ?? new Dictionary<string, object?>())
            {
                scope.SetExtra(key, value);
            }

            if (fingerprint is not null)
            {
                scope.SetFingerprint(fingerprint);
            }
        });

    /// <summary>
    /// Who the reports are about; a null account (signed out) clears the user, the device stays.
    /// </summary>
    public static void Identify(string? accountId = null, string? email = null, string? deviceId = null) =>
        SentrySdk.ConfigureScope(scope =>
        {
            scope.User = new SentryUser { Id = accountId, Email = email };
            if (deviceId is null)
            {
                scope.UnsetTag("device.id");
            }
            else
            {
                scope.SetTag("device.id", deviceId);
            }
        });
}
