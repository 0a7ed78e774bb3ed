namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>
/// A lease call that got no answer, named by its stage and what came of it ("create_offline",
/// "poll_3_timeout") for the end the lease is released with.
/// </summary>
public sealed class ApiStageFailure(string result, ApiUnreached? reach, Exception innerException)
    : HttpRequestException($"lease API {result}", innerException)
{
    public string Result { get; } = result;

    public ApiUnreached? Reach { get; } = reach;
}
