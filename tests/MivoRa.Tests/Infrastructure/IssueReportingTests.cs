using MivoRa.IssueReporting.Static;
using MivoRa.Observability;
using Sentry;

namespace MivoRa.Tests.Infrastructure;

/// <summary>
/// ReportingTests shares this collection: both touch SentrySdk's process-wide state, and xUnit
/// never runs tests of one collection in parallel.
/// </summary>
[Collection("Reporting")]
public class IssueReportingTests
{
    [Fact]
    public void RunMakesLogFoldersAndStartsReportingWithoutNetworkForClientAndService()
    {
        // HOME is changed for the whole process because the log folders are made under it. The
        // finally block restores it.
        var home = Environment.GetEnvironmentVariable("HOME");
        var root = Directory.CreateTempSubdirectory("home").FullName;
        Environment.SetEnvironmentVariable("HOME", root);
        try
        {
            IssueReportingInitializer.Run(ProcessKind.Client);
            IssueReportingInitializer.Run(ProcessKind.Service);
            Assert.True(Directory.Exists(Path.Combine(root, ".mivora", "client", "Logs")));
            Assert.True(Directory.Exists(Path.Combine(root, ".mivora", "service", "Logs")));
            // No environment file beside the tests: no DSN, so the SDK is never started.
            Assert.False(SentrySdk.IsEnabled);
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.Delete(root, true);
        }
    }
}
