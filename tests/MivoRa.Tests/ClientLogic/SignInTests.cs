using System.Net.Http.Json;
using Autofac;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Enums;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Client.Logic.Servers.Contracts;
using static MivoRa.Tests.ClientLogic.StandInWorld;

namespace MivoRa.Tests.ClientLogic;

/// Sign-in, sign-out and the account, each through the client's container against the stand-in.
public class SignInTests
{
    /// <summary>
    /// Signs in by email code through the client's own flow and returns only once the account and
    /// the server catalog have arrived, so callers can assert on either at once. The address is
    /// returned unchanged.
    /// </summary>
    internal static async Task<string> SignInAsync(StandInWorld world, IContainer client, string email)
    {
        IEmailSignInFlow flow = client.Resolve<IEmailSignInFlow>();
        await flow.SubmitAddressAsync(email);
        await flow.SubmitCodeAsync(world.Code(email));
        Assert.True(client.Resolve<IUserAuthenticator>().IsLoggedIn);
        // What signing in sets off — the account and the catalog — has landed.
        await Until(() => client.Resolve<IAccountService>().Current is not null && client.Resolve<IServersLoader>().HasAnyCountries());
        return email;
    }

    [Fact]
    public async Task EmailCodeSignsInWithResendAndOtherAddress()
    {
        await using var world = await StartAsync();
        var client = world.Client();
        var flow = client.Resolve<IEmailSignInFlow>();
        var loggedIn = Messages<LoggedInMessage>(client);

        await flow.SubmitAddressAsync("ann@example");
        Assert.Equal(EmailSignInErrors.INVALID, flow.State.ErrorKey);
        Assert.DoesNotContain(world.Lines(), l => l.Contains("ann@example"));

        // The surrounding spaces are trimmed, so the code is logged under the bare address.
        await flow.SubmitAddressAsync(" ann@example.com ");
        string first = world.Code("ann@example.com");
        Assert.Equal(6, flow.State.Challenge!.CodeLength);
        await flow.ResendAsync(); // still cooling down: nothing is sent
        Assert.Single(world.Lines(), l => l.Contains("ann@example.com"));
        // The world sets ResendAfter to one second, so this wait is short.
        await Until(() => flow.SecondsUntilResend() == 0);
        await flow.ResendAsync();
        Assert.Equal(2, world.Lines().Count(l => l.Contains("ann@example.com")));

        flow.UseOtherAddress();
        Assert.Null(flow.State.Challenge);
        await flow.SubmitAddressAsync("bob@example.com");
        // This is six digits, so it counts as a whole try, and it is refused as wrong.
        await flow.SubmitCodeAsync(first == "000000" ? "111111" : "000000");
        Assert.Equal(EmailSignInErrors.CODE_WRONG, flow.State.ErrorKey);
        await flow.SubmitCodeAsync(world.Code("bob@example.com"));

        Assert.True(client.Resolve<IUserAuthenticator>().IsLoggedIn);
        // Exactly one LoggedInMessage is sent, and it marks an interactive sign-in, not an
        // auto-login.
        Assert.False(Assert.Single(loggedIn).IsAutoLogin);
        var stored = client.Resolve<ISessionStore>().Load();
        // Once the sign-in succeeds, the pending email sign-in is cleared from the store.
        Assert.Null(stored.PendingEmailSignIn);
        Assert.Equal(world.State.Accounts["bob@example.com"].Id, stored.Tokens!.AccountId);
    }

    [Fact]
    public async Task EmailCodeLimitsHoldAcrossARestart()
    {
        await using var world = await StartAsync();
        var flow = world.Client().Resolve<IEmailSignInFlow>();
        await flow.SubmitAddressAsync("cy@example.com");
        string code = world.Code("cy@example.com");
        // Five of the six digits.
        await flow.SubmitCodeAsync(code[..5]); // not yet a whole code: no try is spent
        Assert.Equal(0, flow.State.WrongCodes);
        // Two wrong tries happen before the restart and three after it. The fifth wrong try
        // exhausts the sign-in.
        for (var i = 0; i < 2; i++)
            await flow.SubmitCodeAsync(code == "999999" ? "888888" : "999999");

        // The pending sign-in and its wrong tries outlive the process.
        var restarted = world.Client().Resolve<IEmailSignInFlow>();
        Assert.Equal(("cy@example.com", 2), (restarted.State.Address, restarted.State.WrongCodes));
        for (var i = 0; i < 3; i++)
            await restarted.SubmitCodeAsync(code == "999999" ? "888888" : "999999");
        Assert.Equal(EmailSignInErrors.CODE_EXHAUSTED, restarted.State.ErrorKey);
        await restarted.SubmitCodeAsync(code); // out of tries: not even asked
        Assert.Equal(EmailSignInErrors.CODE_EXHAUSTED, restarted.State.ErrorKey);
        Assert.Empty(world.State.Challenges);
        Assert.Empty(world.State.AccessTokens);
    }

    [Fact]
    public async Task LinkSignInShowsCodeDeclinesRenewsAndSignsIn()
    {
        await using var world = await StartAsync();
        var client = world.Client();
        var flow = client.Resolve<ILinkSignInFlow>();
        using var phone = world.Http();

        // This is not awaited yet. The run lasts until the code is declined or approved, while the
        // test plays the phone.
        var run = flow.RunAsync();
        await Until(() => flow.State.Step == LinkSignInStep.AwaitingApproval);
        Assert.Equal($"{world.Server.Url}link", flow.State.Url);
        Assert.Equal(8, flow.State.UserCode!.Length);
        (await phone.PostAsJsonAsync("standin/link/decline", new { user_code = flow.State.UserCode })).EnsureSuccessStatusCode();
        await run;
        Assert.Equal(LinkSignInStep.Declined, flow.State.Step);

        // With a lifetime of 1.5 s and a poll every 1 s, the code expires while waiting and the
        // flow has to fetch a new one.
        world.State.LinkLifetime = TimeSpan.FromSeconds(1.5);
        run = flow.RunAsync();
        await Until(() => flow.State.Step == LinkSignInStep.AwaitingApproval);
        string expiring = flow.State.UserCode!;
        // Restored before the renewal, so the renewed code stays valid until it is approved.
        world.State.LinkLifetime = TimeSpan.FromMinutes(1);
        await Until(() => flow.State.UserCode != expiring);
        (await phone.PostAsJsonAsync("standin/link/approve", new { user_code = flow.State.UserCode, email = "dee@example.com" })).EnsureSuccessStatusCode();
        await run;
        Assert.Equal(LinkSignInStep.SignedIn, flow.State.Step);
        Assert.Equal(world.State.Accounts["dee@example.com"].Id, client.Resolve<ISessionStore>().Load().Tokens!.AccountId);
    }

    [Fact]
    public async Task StoredSessionSignsInOnTheNextStart()
    {
        await using var world = await StartAsync();
        await SignInAsync(world, world.Client(), "eve@example.com");

        // A storage folder whose Session.dat is not a sealed session: auto-login leaves the client
        // signed out and does not throw.
        Directory.CreateDirectory(Path.Combine(world.Root, "Torn"));
        File.WriteAllText(Path.Combine(world.Root, "Torn", "Session.dat"), "not a sealed session");
        var torn = world.Client("Torn").Resolve<IUserAuthenticator>();
        await torn.AutoLoginUserAsync();
        Assert.False(torn.IsLoggedIn);

        // This uses the default "Storage" folder, shared with the first client, so it finds the
        // session stored there.
        var next = world.Client();
        var loggedIn = Messages<LoggedInMessage>(next);
        var authenticator = next.Resolve<IUserAuthenticator>();
        await authenticator.AutoLoginUserAsync();
        Assert.True(authenticator.IsLoggedIn);
        Assert.True(authenticator.IsAutoLogin);
        Assert.True(Assert.Single(loggedIn).IsAutoLogin);
    }

    [Fact]
    public async Task SignOutTellsTheServerAndARefusedRefreshSignsOutByServer()
    {
        await using var world = await StartAsync();
        var client = world.Client();
        await SignInAsync(world, client, "fay@example.com");
        var loggedOut = Messages<LoggedOutMessage>(client);
        await client.Resolve<IUserAuthenticator>().LogoutAsync(LogoutReason.UserAction);
        // Signing out clears the local tokens, and the server drops its refresh tokens.
        Assert.Null(client.Resolve<ISessionStore>().Load().Tokens);
        Assert.Empty(world.State.RefreshTokens);
        Assert.Equal(LogoutReason.UserAction, Assert.Single(loggedOut).Reason);

        // Signed in afresh: the email flow of the last run stays with the page it left.
        client = world.Client();
        loggedOut = Messages<LoggedOutMessage>(client);
        await SignInAsync(world, client, "fay@example.org");
        var store = client.Resolve<ISessionStore>();
        var account = client.Resolve<IAccountService>();
        // A refused access token is refreshed once, and the new tokens are kept.
        store.Save(store.Load() with { Tokens = store.Load().Tokens! with { AccessToken = "stale" } });
        await account.RefreshAsync();
        Assert.NotEqual("stale", store.Load().Tokens!.AccessToken);
        Assert.Equal("fay@example.org", account.Current.Email);

        // Both tokens are now refused, so the refresh fails and the client signs itself out with
        // SignedOutByServer. The message may arrive later, so the test waits for it.
        store.Save(store.Load() with { Tokens = store.Load().Tokens! with { AccessToken = "stale", RefreshToken = "revoked" } });
        await account.RefreshAsync();
        await Until(() => loggedOut.Count == 1);
        Assert.Equal(LogoutReason.SignedOutByServer, loggedOut[0].Reason);
        Assert.False(client.Resolve<IUserAuthenticator>().IsLoggedIn);
        Assert.Null(store.Load().Tokens);
    }

    [Fact]
    public async Task AccountShowsWhatTheServerHolds()
    {
        await using var world = await StartAsync();
        var client = world.Client();
        var account = client.Resolve<IAccountService>();
        await account.RefreshAsync(); // not signed in: nothing to show
        Assert.Null(account.Current);

        // The account is created before sign-in so that its plan can be set first.
        var held = world.State.AccountFor("gus@example.com");
        held.Plan = "yearly";
        await SignInAsync(world, client, "gus@example.com");
        Assert.Equal(new AccountInfo("gus@example.com", true, held.AccessUntil, "yearly"), account.Current);
    }
}
