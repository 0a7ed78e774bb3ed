namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>Error codes of the API's error body that the client acts on by name.</summary>
public static class ErrorCodes
{
    public const string UNAVAILABLE = "unavailable";

    /// <summary>The request was refused by what stands in front of the API, not by the API.</summary>
    public const string BLOCKED = "blocked";
}
