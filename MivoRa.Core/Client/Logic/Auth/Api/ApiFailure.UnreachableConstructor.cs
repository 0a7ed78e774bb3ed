namespace MivoRa.Client.Logic.Auth.Api;

public sealed partial class ApiUnreachableException
{
    /// <summary>
    /// HttpRequestError comes from the first HttpRequestException in the inner chain, else Unknown.
    /// </summary>
    public ApiUnreachableException(ApiUnreached reach, Exception innerException)
        : base(ApiReach.RequestError(innerException), $"The API could not be reached ({reach.Name}): {innerException.Message}", innerException)
    {
        Reach = reach;
    }
}
