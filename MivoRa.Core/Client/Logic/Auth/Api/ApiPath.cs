/*
 * Three named API path choices; no behaviour attached here.
 */
namespace MivoRa.Client.Logic.Auth.Api;

public enum ApiPath
{
    Direct,
    Tunnel,
    Around,
}
