// Stands in for the API's connection leases: create (once per Idempotency-Key), get — pending
// until the stand-in's activation time has passed, then active — and delete with the client's end.
// A sign-out (AuthEndpoints' logout) releases the leases its device still holds.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using MivoRa.Session;
using MivoRa.Session.Vpn;

namespace MivoRa.StandIns.Api;

internal static class ConnectionEndpoints
{
    private sealed record Create(string? DeviceId, string? CountryCode);

    public static void Map(IEndpointRouteBuilder app, ApiServer server)
    {
        ApiState state = server.State;

        app.MapPost("v1/connections", async (HttpContext context) =>
        {
            Create? body = await Wire.Body<Create>(context);
            string key = context.Request.Headers["Idempotency-Key"].ToString();
            lock (state.Gate)
            {
                if (Wire.Bearer(context, state) is not { } grant)
                    return Wire.Unauthenticated();
                if (key.Length == 0 || body?.CountryCode is not { } country)
                    return Wire.Error(400, "validation_failed", "An Idempotency-Key and a country are needed.");
                if (state.IdempotencyKeys.TryGetValue(key, out string? known))
                    return Wire.Json(Shown(state.Connections[known]), 201);
                if (!state.Countries.TryGetValue(country, out string? availability))
                    return Wire.Error(404, "country_unknown", $"No exit in {country}.");
                if (availability != "available")
                    return Wire.Error(409, "country_unavailable", $"{country} takes no connections now.");
                if (!grant.Account.HasAccess)
                    return Wire.Error(403, "no_access", "This account has no access.");
                // The session's id and credential are UUIDs: HVP1 carries them as such.
                IssuedSession issued = state.Leases.Issue(country, state.LeaseLifetime);
                string id = issued.SessionId;
                DateTimeOffset now = DateTimeOffset.UtcNow;
                ValueList<TransportEndpoint> endpoints = [.. state.Endpoints[country], .. state.Unlisted.GetValueOrDefault(country) ?? []];
                Lease lease = new(id, grant.Account, grant.DeviceId, new TunnelConfiguration(1, id, issued.ExpiresAt, country,
                    issued.CredentialId, endpoints, state.DnsServers, 1400, false, issued.RenewalToken), now);
                state.Connections[id] = lease;
                state.IdempotencyKeys[key] = id;
                return Wire.Json(Shown(lease), 201);
            }
        });

        app.MapGet("v1/connections/{id}", (string id, HttpContext context) =>
        {
            lock (state.Gate)
            {
                if (Wire.Bearer(context, state) is not { } grant)
                    return Wire.Unauthenticated();
                if (!state.Connections.TryGetValue(id, out Lease? lease) || lease.Account != grant.Account || lease.State == "deleted")
                    return Wire.Error(404, "not_found", "No such connection.");
                if (lease.State == "pending" && DateTimeOffset.UtcNow - lease.CreatedAt >= state.Activation)
                    lease.State = "active";
                return Wire.Json(Shown(lease));
            }
        });

        app.MapDelete("v1/connections/{id}", (string id, HttpContext context) =>
        {
            lock (state.Gate)
            {
                if (Wire.Bearer(context, state) is not { } grant)
                    return Wire.Unauthenticated();
                if (!state.Connections.TryGetValue(id, out Lease? lease) || lease.Account != grant.Account || lease.State == "deleted")
                    return Wire.Error(404, "not_found", "No such connection.");
                Release(server, lease, context.Request.Headers[ClientEnd.EndHeader].FirstOrDefault(),
                    context.Request.Headers[ClientEnd.FailureHeader].FirstOrDefault());
                return Results.NoContent();
            }
        });
    }

    /// <summary>Ends a lease and its session, with the end its client reported (none at a sign-out).</summary>
    public static void Release(ApiServer server, Lease lease, string? end, string? failure)
    {
        lease.State = "deleted";
        server.State.Leases.End(lease.Id);
        lease.End = end;
        lease.Failure = failure;
        server.Log($"connection {lease.Id} released: {end ?? "no end"}");
    }

    private static object Shown(Lease lease) => new { lease.Id, lease.State, lease.Config, ExpiresAt = lease.Config.ExpiresAt };
}
