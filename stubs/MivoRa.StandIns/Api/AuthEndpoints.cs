// Stands in for the API's sign-in: email codes (printed to the log instead of mailed), link
// sign-in with a stand-in-only approve/decline of a user code, token refresh and logout (which ends
// the device's leases).
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace MivoRa.StandIns.Api;

internal static class AuthEndpoints
{
    private const int CodeLength = 6;
    private const int CodeTries = 5;
    private const string UserCodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    private sealed record EmailStart(string? Email);
    private sealed record EmailVerify(Guid ChallengeId, string? Code, Guid? DeviceId);
    private sealed record LinkStart(Guid? DeviceId);
    private sealed record LinkPoll(string? PollSecret);
    private sealed record LinkAnswer(string? UserCode, string? Email);
    private sealed record Refresh(string? RefreshToken);

    public static void Map(IEndpointRouteBuilder app, ApiServer server)
    {
        ApiState state = server.State;

        app.MapPost("v1/auth/email/start", async (HttpContext context) =>
        {
            string email = (await Wire.Body<EmailStart>(context))?.Email?.Trim() ?? "";
            if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return Wire.Error(400, "validation_failed", "That is not an email address.");
            DateTimeOffset now = DateTimeOffset.UtcNow;
            lock (state.Gate)
            {
                if (state.LastCodeSent.TryGetValue(email, out DateTimeOffset sent) && sent + state.ResendAfter > now)
                    return Wire.Error(429, "rate_limited", "A code was sent a moment ago.", sent + state.ResendAfter);
                state.LastCodeSent[email] = now;
                Guid id = Guid.NewGuid();
                EmailChallenge challenge = new(email, ApiState.Digits(CodeLength), now + state.CodeLifetime);
                state.Challenges[id] = challenge;
                server.Log($"email sign-in code for {email}: {challenge.Code}");
                return Wire.Json(new { ChallengeId = id, challenge.ExpiresAt, ResendAfter = now + state.ResendAfter, CodeLength });
            }
        });

        app.MapPost("v1/auth/email/verify", async (HttpContext context) =>
        {
            EmailVerify? body = await Wire.Body<EmailVerify>(context);
            lock (state.Gate)
            {
                if (body is null || !state.Challenges.TryGetValue(body.ChallengeId, out EmailChallenge? challenge))
                    return Wire.Error(401, "code_expired", "This code is no longer valid.");
                if (challenge.ExpiresAt <= DateTimeOffset.UtcNow)
                {
                    state.Challenges.Remove(body.ChallengeId);
                    return Wire.Error(401, "code_expired", "This code has expired.");
                }
                if (body.Code != challenge.Code)
                {
                    // The challenge goes with its last try, as the client counts it.
                    if (++challenge.Refused >= CodeTries)
                        state.Challenges.Remove(body.ChallengeId);
                    return Wire.Error(401, challenge.Refused >= CodeTries ? "code_exhausted" : "code_wrong", "That code is not right.");
                }
                state.Challenges.Remove(body.ChallengeId);
                return Wire.Json(Wire.Tokens(state.Issue(state.AccountFor(challenge.Email), body.DeviceId ?? Guid.NewGuid())));
            }
        });

        app.MapPost("v1/auth/link/start", async (HttpContext context) =>
        {
            LinkStart? body = await Wire.Body<LinkStart>(context);
            lock (state.Gate)
            {
                string code = string.Concat(Enumerable.Range(0, 8).Select(_ => UserCodeLetters[RandomNumberGenerator.GetInt32(UserCodeLetters.Length)]));
                Link link = new(code, ApiState.Random(32), DateTimeOffset.UtcNow + state.LinkLifetime, body?.DeviceId ?? Guid.NewGuid());
                state.Links[link.PollSecret] = link;
                server.Log($"link sign-in code {code}: POST {server.Url}standin/link/approve {{\"user_code\":\"{code}\",\"email\":\"…\"}} or …/decline");
                return Wire.Json(new { link.UserCode, Url = $"{server.Url}link", link.PollSecret, Interval = state.LinkIntervalSeconds, link.ExpiresAt });
            }
        });

        app.MapPost("v1/auth/link/poll", async (HttpContext context) =>
        {
            string secret = (await Wire.Body<LinkPoll>(context))?.PollSecret ?? "";
            lock (state.Gate)
            {
                if (!state.Links.TryGetValue(secret, out Link? link) || link.Status == "taken")
                    return Wire.Error(404, "not_found", "No such sign-in link.");
                if (link.Status == "declined")
                    return Wire.Error(403, "link_declined", "The sign-in was declined on the other device.");
                if (link.Status == "approved")
                {
                    link.Status = "taken";
                    return Wire.Json(new { Status = "approved", Session = Wire.Tokens(state.Issue(link.Approver!, link.DeviceId)) });
                }
                return Wire.Json(new { Status = link.ExpiresAt <= DateTimeOffset.UtcNow ? "expired" : "pending" });
            }
        });

        // Stand-in only: what a signed-in phone does with the code the desktop shows.
        foreach (string answer in new[] { "approve", "decline" })
        {
            app.MapPost($"standin/link/{answer}", async (HttpContext context) =>
            {
                LinkAnswer? body = await Wire.Body<LinkAnswer>(context);
                lock (state.Gate)
                {
                    Link? link = state.Links.Values.FirstOrDefault(l => l.UserCode == body?.UserCode && l.Status == "pending" && l.ExpiresAt > DateTimeOffset.UtcNow);
                    if (link is null || (answer == "approve" && string.IsNullOrWhiteSpace(body!.Email)))
                        return Wire.Error(404, "not_found", "No such code waiting, or no email to approve it for.");
                    link.Status = answer == "approve" ? "approved" : "declined";
                    link.Approver = answer == "approve" ? state.AccountFor(body!.Email!) : null;
                    return Results.NoContent();
                }
            });
        }

        app.MapPost("v1/auth/refresh", async (HttpContext context) =>
        {
            string token = (await Wire.Body<Refresh>(context))?.RefreshToken ?? "";
            lock (state.Gate)
            {
                if (!state.RefreshTokens.Remove(token, out Grant? grant))
                    return Wire.Unauthenticated();
                return Wire.Json(Wire.Tokens(state.Issue(grant.Account, grant.DeviceId, grant.Lineage)));
            }
        });

        app.MapPost("v1/auth/logout", async (HttpContext context) =>
        {
            string token = (await Wire.Body<Refresh>(context))?.RefreshToken ?? "";
            lock (state.Gate)
            {
                if (state.RefreshTokens.TryGetValue(token, out Grant? grant))
                {
                    state.Revoke(grant.Lineage);
                    // The device's leases end with its sign-out: the client drops their releases then.
                    foreach (Lease lease in state.Connections.Values.Where(l => l.State != "deleted" && l.Account == grant.Account && l.DeviceId == grant.DeviceId))
                        ConnectionEndpoints.Release(server, lease, null, null);
                }
                return Results.NoContent();
            }
        });
    }
}
