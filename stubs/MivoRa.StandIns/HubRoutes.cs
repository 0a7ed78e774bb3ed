// Stands in for the API's calls the running tunnel makes: POST v1/connections/{id}/renew with the
// session's renewal token (404 not_found once the session is gone), POST v1/telemetry/transports
// (taken, 204) and GET v1/telemetry/network (this stand-in knows nothing of the caller's network,
// so its answer carries no tag). Mapped into the API stand-in server's routes.
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using MivoRa.Session;
using MivoRa.Session.Vpn;

namespace MivoRa.StandIns;

public static class HubRoutes
{
    public static void Map(IEndpointRouteBuilder app, Leases leases, Func<TimeSpan> lease)
    {
        app.MapPost("v1/connections/{id}/renew", async (string id, HttpContext context) =>
        {
            var body = ApiJson.Decode<RenewRequest>(await new StreamReader(context.Request.Body).ReadToEndAsync());
            return leases.Renew(id, body.RenewalToken, lease()) is { } session
                ? Results.Text(ApiJson.Encode(new { session.ExpiresAt }), "application/json")
                : Results.Text(JsonSerializer.Serialize(new { error = new { code = "not_found", message = "No such session." } }), "application/json", statusCode: 404);
        });
        app.MapPost("v1/telemetry/transports", () => Results.NoContent());
        app.MapGet("v1/telemetry/network", () => Results.Text("{}", "application/json"));
    }
}
