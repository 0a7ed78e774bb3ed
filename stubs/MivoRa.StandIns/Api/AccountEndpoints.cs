// Stands in for the API's account and catalog: what the stand-in holds for the signed-in account,
// and the countries it serves with the oldest client version it still talks to.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace MivoRa.StandIns.Api;

internal static class AccountEndpoints
{
    public static void Map(IEndpointRouteBuilder app, ApiServer server)
    {
        ApiState state = server.State;

        app.MapGet("v1/account", (HttpContext context) =>
        {
            lock (state.Gate)
            {
                if (Wire.Bearer(context, state) is not { Account: var account })
                    return Wire.Unauthenticated();
                return Wire.Json(new
                {
                    Email = new { Address = account.Email, Verified = true },
                    account.HasAccess,
                    account.AccessUntil,
                    CurrentPlan = account.Plan,
                });
            }
        });

        app.MapGet("v1/catalog", (HttpContext context) =>
        {
            lock (state.Gate)
            {
                if (Wire.Bearer(context, state) is null)
                    return Wire.Unauthenticated();
                return Wire.Json(new
                {
                    Countries = state.Countries.Select(c => new { Code = c.Key, Availability = c.Value }),
                    state.TransportSelection,
                    Tunnel = state.Tunnel with { TraceUrl = server.Trace.Url },
                    Client = state.MinVersion is { } min ? new { MinVersion = min, LatestVersion = min, StoreUrl = $"{server.Url}store" } : null,
                });
            }
        });
    }
}
