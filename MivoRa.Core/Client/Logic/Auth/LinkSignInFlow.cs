using System.IO;
using System.Net;
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.UserLogs;
using MivoRa.Session.Bootstrap;

namespace MivoRa.Client.Logic.Auth;

/// <inheritdoc />
public partial class LinkSignInFlow : ILinkSignInFlow {

	readonly ILinkSignIn               _linkSignIn;
	readonly IUserAuthenticator        _userAuthenticator;
	readonly ISessionStore             _sessionStore;
	readonly ILogger                   _logger;
	readonly Func<TimeSpan, CancellationToken, Task> _delay;

	/// <summary>Initializes a new instance of the <see cref="LinkSignInFlow"/> class.</summary>
	/// <param name="linkSignIn">The linked-device sign-in API (<see cref="ILinkSignIn"/>).</param>
	/// <param name="userAuthenticator">The user authenticator (<see cref="IUserAuthenticator"/>).</param>
	/// <param name="sessionStore">The session store (<see cref="ISessionStore"/>).</param>
	/// <param name="logger">The logger (<see cref="ILogger"/>).</param>
	/// <param name="delay">Waits, delegate enabling deterministic tests:production passes <see cref="Task.Delay(System.TimeSpan,System.Threading.CancellationToken)"/>.</param>
	public LinkSignInFlow(ILinkSignIn linkSignIn, IUserAuthenticator userAuthenticator, ISessionStore sessionStore, ILogger logger, Func<TimeSpan, CancellationToken, Task> delay) {
		_linkSignIn        = linkSignIn;
		_userAuthenticator = userAuthenticator;
		_sessionStore      = sessionStore;
		_logger            = logger;
		_delay             = delay;

		State = new(LinkSignInStep.Idle);
	}

	/// <summary>How long a wait after a poll that could not run.</summary>
	static readonly TimeSpan _retry = TimeSpan.FromSeconds(5);

	/// <summary>The attempt still running, held so starting another can say the first is over.</summary>
	CancellationTokenSource? _running;

	/// <inheritdoc />
	public LinkSignInState State { get;private set; }

	/// <inheritdoc />
	public event EventHandler? StateChanged;

	/// <inheritdoc />
	public async Task RunAsync() {
		var running = new CancellationTokenSource();

		// Whatever is running now was asked for just now: a code has to be approved for
		// the device it was shown on, so the first one still waiting is finished rather than
		// left to be overwritten when it answers.
		Interlocked.Exchange(ref _running, running)?.Cancel();

		try {
			// Any error other than a cancellation of this run escapes to the caller; cancellation
			// caused by another source is not caught here.
			await RunAsync(running.Token);
		} catch (OperationCanceledException) when (running.IsCancellationRequested) {
			// The attempt was stopped, so the page goes back to its start, unless a newer attempt already holds it; the server lets a code that was never approved expire on its own.
			if (Volatile.Read(ref _running) is null)
				Update(new(LinkSignInStep.Idle));
		} finally { Interlocked.CompareExchange(ref _running, null, running); }
	}

	/// <inheritdoc />
	/// <remarks>
	/// With nothing to wait for there is nothing to abandon; the page only stops the flow once something else is wanted, and then what matters
	/// is not being told about an attempt that has been given up on.
	/// </remarks>
	public void Stop() => Interlocked.Exchange(ref _running, null)?.Cancel();

	/// <summary>
	/// Waits the interval the code came with, asks about it, and says what came of it.
	/// </summary>
	/// <remarks>
	/// A check that fails in a way that may pass is reported, the code stays on show, and the next check follows after another interval. A refusal for good, a decline
	/// or an approval ends the checking.
	/// </remarks>
	/// <returns>
	/// <see langword="false"/> when the code expired, so a new one is needed; <see langword="true"/> when the attempt has ended otherwise.
	/// </returns>
	async Task<bool> PollAsync(LinkChallenge code, CancellationToken ct) {
		// At least one second between checks, so an interval of zero or less from the server never
		// turns into a tight loop.
		var interval = TimeSpan.FromSeconds(Math.Max(1, code.IntervalSeconds));

		while (true) {
			await _delay(interval, ct);

			LinkPoll poll;

			// A rate-limit reply is matched here before IsTransient, so it waits silently without
			// switching the page to the unreachable step.
			try { poll = await _linkSignIn.PollLinkAsync(code.PollSecret, ct); } catch (ApiException e) when (e.Code == "rate_limited") {
				// The server asked for a slower pace, so wait another interval and ask again.
				continue;
			} catch (ApiException e) when (e.Status == HttpStatusCode.Forbidden) {
				Update(new(LinkSignInStep.Declined,
				           code.UserCode,
				           code.Url,
				           ErrorText: e.Message));

				// The server refused the code for good; its message is all that is left to show.
				return true;
			} catch (Exception e) when (IsTransient(e,ct)) {
				// A failure that may pass: say so, keep showing the code, and ask again after the next interval.
				_logger.Warn<UserLog>("Sign in with your phone: the code could not be checked.", e);

				Update(new(LinkSignInStep.Failed,
				           code.UserCode,
				           code.Url,
				           null,
				           ApiReach.MessageKey(e)));

				continue;
			}

			switch (poll.Status) {
				// An approval only counts with a session attached; one without falls to the
				// default and keeps polling.
				case "approved" when poll.Session != null:
					// The session goes to the authenticator; nothing of it is kept here.
					await _userAuthenticator.SignInAsync(poll.Session);

					Update(new(LinkSignInStep.SignedIn));

					return true;

				case "declined":
					Update(new(LinkSignInStep.Declined, code.UserCode, code.Url));

					return true;

				case "expired":
					// Expiry shows nothing itself; the caller decides what comes next, since a new
					// code is needed.
					return false;

				default:
					// Still pending, or an approval without a session: keep showing the code and wait again.
					Update(new(LinkSignInStep.AwaitingApproval,
					           UserCode: code.UserCode,
					           Url: code.Url));

					continue;
			}
		}
	}

	/// <summary>Whether a failed check may succeed when it is asked again.</summary>
	/// <param name="e">What needed to be checked.</param>
	/// <param name="ct">The token the wait itself stops at, so that stopping it is not mistaken for the check having failed.</param>
	static bool IsTransient(Exception e, CancellationToken ct) => e is HttpRequestException or TimeoutException or IOException or ManifestException ||
	                                                              e is ApiException {Code: ErrorCodes.UNAVAILABLE or "rate_limited" or "internal"
	                                                                                   } ||
	                                                              e is OperationCanceledException && !ct.IsCancellationRequested;

	/// <summary>Makes a step the page.</summary>
	/// <param name="state">The new step.</param>
	/// <remarks>Nothing is said where the step did not change, so retried waits and re-shown codes do not repaint anything.</remarks>
	void Update(LinkSignInState state) {
		// Equality compares the step with its shown values, so repeated AwaitingApproval or Failed
		// updates with the same code raise no event.
		if (state == State)
			return;

		State = state;
		StateChanged?.Invoke(this, EventArgs.Empty);
	}
}
