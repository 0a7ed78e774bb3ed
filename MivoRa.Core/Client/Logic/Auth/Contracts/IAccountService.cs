namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>
/// Current is a cached value. RefreshAsync is the only member here that fetches account info from
/// the service.
/// </summary>
public interface IAccountService
{
    /// <summary>
    /// Current cached account info. Null when unauthenticated or before the first successful
    /// fetch/parse.
    /// </summary>
    AccountInfo? Current { get; }

    /// <summary>
    /// Fetches fresh account info from the service and updates the cache.
    /// If unauthenticated/no token, just sets to None. Triggers AccountChangedMessage if changed.
    /// </summary>
    Task RefreshAsync();
}
