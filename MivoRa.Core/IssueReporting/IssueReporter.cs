namespace MivoRa.IssueReporting;

/// <summary>
/// Registered by IssueReportingModule; the reporting itself is <c>MivoRa.Observability.Reporting</c>.
/// </summary>
public class IssueReporter;
