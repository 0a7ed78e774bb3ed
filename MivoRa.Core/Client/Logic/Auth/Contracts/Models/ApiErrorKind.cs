/*
 * Categories for failed API calls; Other is zero, so it is the default value.
 */
namespace MivoRa.Client.Logic.Auth.Contracts.Models;

public enum ApiErrorKind
{
    Other,
    Unauthenticated,
    NoAccess,
    CountryUnavailable,
    CountryUnknown,
    ReconnectRequired,
    RateLimited,
    Unavailable,
    UpdateRequired,
    Conflict,
    CapacityExhausted,
}
