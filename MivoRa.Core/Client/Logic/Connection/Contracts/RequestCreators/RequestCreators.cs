using MivoRa.Session.Vpn;

namespace MivoRa.Client.Logic.Connection.Contracts.RequestCreators;

/// <summary>Gets the lease a tunnel runs on and makes the request the service opens it with.</summary>
public interface ITunnelRequestSource
{
    Task<TunnelRequest> CreateAsync(string? exitCountryCode, CancellationToken cancellationToken);
}

/// <summary>Gives a lease back to the server once its tunnel ended, with the end it reported.</summary>
public interface ILeaseReleases
{
    Task ReleaseAsync(string sessionId, DateTimeOffset? leaseEnd, ClientEnd end);
}
