/*
 * Failed comes first, so the default value (zero) means Failed.
 */
namespace MivoRa.Client.Logic.Auth.Api;

public enum InternetReference
{
    Failed,

    Works,

    Captive,
}
