using System.Security.Cryptography;
using MivoRa.Observability;

namespace MivoRa.Client.Logic.Auth.Api;

/// <summary>The values of the headers every API request carries.</summary>
public static class ApiHeaders
{
    /// <summary>The <c>MivoRa-Client</c> header: platform and version, "windows/1.2.3".</summary>
    public static string Client(Version version) => $"windows/{AppVersion.Of(version)}";

    /// <summary>A W3C <c>traceparent</c> for one request: a new trace id and span id, sampled.</summary>
    public static string Traceparent() =>
        $"00-{Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16))}-{Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(8))}-01";
}
