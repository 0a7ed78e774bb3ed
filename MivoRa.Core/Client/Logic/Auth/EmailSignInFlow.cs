using System.Net;
using System.Text.RegularExpressions;
using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Messages;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.UserLogs;
using MivoRa.Observability;

namespace MivoRa.Client.Logic.Auth;

/// <inheritdoc />
/// <remarks>
/// A pending sign-in must outlive the process, because the link in the mail is the whole point of asking for one, and a page that cannot be reopened is no better than the
/// mail client that was left behind. The pending row is therefore written beside the tokens, and when those already arrived the row is simply stale and ignored on the next start.
/// </remarks>
public partial class EmailSignInFlow : IEmailSignInFlow {
	/// <summary>
	/// How many answers to one code may be refused before it is no longer tried.
	/// </summary>
	public const int MAX_CODE_ATTEMPTS = 5;

	/// <summary>
	/// The longest the instant in front of us is ever taken for once we are running again (see <see cref="After"/>).
	/// </summary>
	/// <remarks>
	/// Long enough for any wait the server has ever been seen to give, so a clock there that actually was slow is never cut short, and short enough that one that was wrong is back
	/// before this notice is - about ten minutes against an hour.
	/// </remarks>
	static readonly TimeSpan _maxWait = TimeSpan.FromMinutes(10);

	readonly IEmailSignIn _emailSignIn;
	readonly IUserAuthenticator _userAuthenticator;
	readonly ISessionStore _sessionStore;
	readonly IEventMessageSender _eventMessageSender;
	readonly ILogger _logger;
	readonly TimeProvider _timeProvider;

	/// <inheritdoc />
	public event EventHandler? StateChanged;

	/// <inheritdoc />
	public EmailSignInState State { get;private set; } = new();

	/// <summary>
	/// Initializes a new instance of the <see cref="EmailSignInFlow"/> class.
	/// </summary>
	/// <param name="emailSignIn">The e-mail sign-in API (<see cref="IEmailSignIn"/>).</param>
	/// <param name="userAuthenticator">The user authenticator (<see cref="IUserAuthenticator"/>).</param>
	/// <param name="sessionStore">The session store (<see cref="ISessionStore"/>).</param>
	/// <param name="eventMessageSender">The event message sender (<see cref="IEventMessageSender"/>).</param>
	/// <param name="logger">The logger (<see cref="ILogger"/>).</param>
	/// <param name="timeProvider">The clock the wait is counted against when we are still running.</param>
	public EmailSignInFlow(IEmailSignIn emailSignIn, IUserAuthenticator userAuthenticator, ISessionStore sessionStore, IEventMessageSender eventMessageSender, ILogger logger, TimeProvider timeProvider) {
		_emailSignIn = emailSignIn;
		_userAuthenticator = userAuthenticator;
		_sessionStore = sessionStore;
		_eventMessageSender = eventMessageSender;
		_logger = logger;
		_timeProvider = timeProvider;

		// Restoring in the constructor means the first state a page reads already carries a stored
		// challenge, its wait and its wrong-answer count, so a restart neither loses the code nor
		// hands out fresh attempts.
		State = Restore();
	}

	/// <summary>
	/// A loose e-mail check rather than an exact one (the form lets someone correct what they typed), asked by <see cref="SubmitAddressAsync"/> before anything goes out.
	/// </summary>
	/// <remarks>
	/// A constant pattern the compiler turns into the matching code once, rather than one parsed on every question the form asks.
	/// </remarks>
	[GeneratedRegex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$")]
	private static partial Regex EmailPattern();

	/// <summary>Whether the text could be an email address at all.</summary>
	/// <remarks>A caller is asked before it sends anything at all, so that an address a person is still typing costs nobody a request.</remarks>
	/// <param name="text">The address the form holds.</param>
	public static bool IsEmailAddress(string text) => text.Length <= 254 && EmailPattern().IsMatch(text);

	/// <summary>The digits a code box holds, at most the challenge's code length, in a form where each is its own value.</summary>
	/// <remarks>
	/// Decimal digits of any script are accepted, and each is written back as the ASCII digit of the same numeric value.
	/// </remarks>
	/// <param name="text">What the box holds.</param>
	/// <param name="length">How many digits one code has.</param>
	public static string CodeDigits(string text, int length)
		=> new (text
		                .Where(char.IsDigit)
		                .Select(c => (char) ('0' + (int) char.GetNumericValue(c)))
		                .Take(length)
		                .ToArray());

	/// <inheritdoc />
	/// <remarks>
	/// The waits are counted from the end of the request rather than the clock on the page, because a challenge can date itself off the server: the zones may disagree, and a page
	/// that started counting then would expire a code the server still accepts, or let the button back before the wait has really lapsed.
	/// </remarks>
	public async Task SubmitAddressAsync(string address) {
		if (State.IsBusy)
			return;

		address = address.Trim();

		if (!IsEmailAddress(address)) {
			Update(State with {
					Address = address,
					ErrorKey = EmailSignInErrors.INVALID,
					ErrorText = null,
			});
			return;
		}

		Update(State with {
				Address = address,
		});

		await RequestAsync(false, async () => {
			EmailChallenge challenge = await _emailSignIn.StartAsync(address, CancellationToken.None);

			// One timestamp taken after the reply anchors both waits, so the resend and expiry
			// instants are counted from the same moment on the monotonic clock rather than from
			// wall time.
			long start = _timeProvider.GetTimestamp();
			// Offsets are taken against the server's own notion of now when it sent one, so a skew
			// between the two clocks cancels out; without a server date the local clock stands in
			// and any skew is kept.
			DateTimeOffset serverNow = challenge.ServerDate ?? _timeProvider.GetUtcNow();
			DateTimeOffset clientNow = _timeProvider.GetUtcNow();

			// The wrong-answer count starts over with every new challenge, including a resend,
			// because the server's count belongs to the challenge it issued.
			Update(State with {
					Challenge = challenge,
					WrongCodes = 0,
					ResendAt = After(start, challenge.ResendAfter - serverNow),
					ExpiresAt = After(start, challenge.ExpiresAt - serverNow),
			});

			// The stored instants are wall-clock times on this machine, since a timestamp means
			// nothing after a restart; both are clamped the same way as the in-memory waits, so
			// the two never disagree by more than the moments between the calls.
			Persist(new PendingEmailSignIn(address,
			                               challenge.ChallengeId,
			                               challenge.CodeLength,
			                               clientNow + Clamp(challenge.ExpiresAt - serverNow),
			                               clientNow + Clamp(challenge.ResendAfter - serverNow),
			                               0));
		});
	}

	/// <inheritdoc />
	public Task ResendAsync() => State.Challenge != null && SecondsUntilResend() <= 0 ? SubmitAddressAsync(State.Address) : Task.CompletedTask;

	/// <inheritdoc />
	public async Task SubmitCodeAsync(string text) {
		var challenge = State.Challenge;

		if (challenge == null || State.IsBusy)
			return;

		// A code is only sent once it has exactly the expected number of digits; a partial entry
		// returns quietly, so typing never spends an attempt.
		string code = CodeDigits(text, challenge.CodeLength);

		if (code.Length != challenge.CodeLength)
			return;

		// Once the count is out no request is made at all, matching the server, which stops
		// keeping the challenge then.
		if (State.WrongCodes >= MAX_CODE_ATTEMPTS) {
			Update(State with {
					ErrorKey = EmailSignInErrors.CODE_EXHAUSTED,
					ErrorText = null,
			});

			return;
		}

		await RequestAsync(true, async () => {
			SessionTokens tokens = await _emailSignIn.VerifyAsync(challenge.ChallengeId, code, _sessionStore.Load()
			                                                                            .DeviceId, CancellationToken.None);

			await _userAuthenticator.SignInAsync(tokens);

			// Reporting is identified only after the authenticator accepted the tokens, so a
			// failed sign-in never tags the session with this account.
			Reporting.Identify(tokens.AccountId.ToString(), State.Address, tokens.DeviceId.ToString());

			// The pending row is cleared only after the tokens were handed over; if the process
			// stops in between, Restore sees the tokens and ignores the stale row.
			Persist(null);

			// No text of our own from here: the authenticator has taken the page, and whatever it had to say comes from there.
			Update(new() {
					IsBusy = true,
			});
		});
	}

	/// <inheritdoc />
	public void UseOtherAddress() {
		if (State.IsBusy)
			return;

		Update(State with {
				Challenge = null,
				WrongCodes = 0,
				ErrorKey = null,
				ErrorText = null,
		});

		// Clearing the stored row as well keeps a restart from bringing back the challenge just
		// abandoned.
		Persist(null);
	}

	/// <inheritdoc />
	public int SecondsUntilResend() {
		long waiting = State.ResendAt - _timeProvider.GetTimestamp();
		// Rounded up so the page never shows 0 while the wait has not quite lapsed; e.g. 1.2
		// seconds left reads as 2.
		return waiting <= 0 ? 0 : (int) Math.Ceiling((double) waiting / _timeProvider.TimestampFrequency);
	}

	/// <summary>Performs one step and turns its outcome into what the page says.</summary>
	/// <remarks>
	/// An answer that the server refused is reported with the attempts left, and counted on both sides, because the server keeps its own count and stops keeping the challenge once it is out:
	/// ours and its have to agree on when there is nothing left to try.
	/// </remarks>
	/// <param name="isAnswer">Whether this is checking a code rather than sending an address, so that a refused answer is told apart from any other refusal.</param>
	/// <param name="request">The step itself.</param>
	async Task RequestAsync(bool isAnswer, Func<Task> request) {
		// Only the rule of one action per step is kept here; the name tells checking a code apart
		// from sending an address.
		using var action = Tracing.Action(isAnswer ? "sign_in" : "sign_in.email");

		Update(State with {
				IsBusy = true,
				ErrorKey = null,
				ErrorText = null,
		});

		string? errorKey = null;
		string? errorText = null;

		// Only a 401 on an answer counts as a wrong code; a 401 while sending an address falls to
		// the general API branch.
		try { await request(); } catch (ApiException e) when (isAnswer && e.Status == HttpStatusCode.Unauthorized) {
			Tracing.Mark(action, "error", "code_refused");

			int wrongCodes = State.WrongCodes + 1;
			Update(State with {
					WrongCodes = wrongCodes
			});

			// The stored pending attempt keeps the count as well, so that a restart does not hand out fresh attempts.
			var pending = _sessionStore.Load()
			                           .PendingEmailSignIn;

			if (pending != null)
				Persist(pending with {
						WrongCodes = wrongCodes
				});

			// Expiry is checked first, so a code refused after its time is reported as expired
			// even if attempts remain.
			errorKey = _timeProvider.GetTimestamp() >= State.ExpiresAt ?
				EmailSignInErrors.CODE_EXPIRED :
				wrongCodes >= MAX_CODE_ATTEMPTS ? EmailSignInErrors.CODE_EXHAUSTED : EmailSignInErrors.CODE_WRONG;
		} catch (ApiException e) {
			Tracing.Mark(action, "error", e.Code.Length > 0 ? e.Code : "api_error");

			_logger.Warn<UserLog>($"E-mail sign-in refused: {(int) e.Status} {e.Code} (request {e.RequestId}).");

			// The only error the user can resolve themselves is by updating. The 'ClientOutdatedMessage' triggers the update prompt; all other codes get generic messages.
			if (e.Code == "update_required")
				_eventMessageSender.Send<ClientOutdatedMessage>(new());

			errorKey = Refusal(e);
			// Raw service text is shown only where no key of our own exists; the two never appear
			// together.
			errorText = errorKey == null ? e.Message : null;
		} catch (Exception e) when (e is HttpRequestException or TaskCanceledException or TimeoutException) {
			Tracing.Fail(action, e);
			_logger.Warn<UserLog>("E-mail sign-in request failed.", e);

			// Cancellations and timeouts are treated as network trouble here; nothing in this flow
			// cancels its own requests, since they all run with CancellationToken.None.
			errorKey = ApiReach.MessageKey(e) ?? EmailSignInErrors.NETWORK;
		}

		// A new attempt clears them at its start, so whatever is here now describes it and nothing older.
		Update(State with {
				IsBusy = false,
				ErrorKey = errorKey,
				ErrorText = errorText,
		});
	}

	/// <summary>The key a refusal is said with.</summary>
	/// <remarks>
	/// Codes the page has its own wording for get that wording; for any other the service's message is shown as it came.
	/// </remarks>
	/// <param name="e">What the service refused.</param>
	static string? Refusal(ApiException e) => e.Code switch {
			"validation_failed" => EmailSignInErrors.INVALID,
			"rate_limited" => EmailSignInErrors.RATE_LIMITED,
			"email_disabled" => EmailSignInErrors.UNAVAILABLE,
			// Said the same way discovery and registration say that the server could not be reached, since that is what is wrong whatever answer that
			// server happened to give.
			ErrorCodes.BLOCKED => EmailSignInErrors.NETWORK,
			// Left to the service's own wording.
			_ => null,
	};

	/// <summary>Moves a point counted by the server's clock onto ours.</summary>
	/// <param name="now">The timestamp this process sees now (counted in <see cref="TimeProvider.TimestampFrequency"/> per second).</param>
	/// <param name="offset">How far in front of the server the point is.</param>
	/// <returns>The timestamp the instant comes to once (close enough) passed onto our clock.</returns>
	long After(long now, TimeSpan offset) => now + (long) (Clamp(offset).TotalSeconds * _timeProvider.TimestampFrequency);

	/// <summary>The offset the instant is taken for.</summary>
	/// <remarks>
	/// An offset behind us is taken for none, and one beyond <see cref="_maxWait"/> is taken for that limit, so a clock that was far off cannot hold the page for long.
	/// </remarks>
	/// <param name="offset">How far in front of the server the point is.</param>
	static TimeSpan Clamp(TimeSpan offset) => offset < TimeSpan.Zero ? TimeSpan.Zero : offset > _maxWait ? _maxWait : offset;

	/// <summary>What the page showed the last time one was started, if it is still there to show.</summary>
	/// <returns>The state to start from, and always one to start from: where none remains it is the empty page.</returns>
	EmailSignInState Restore() {
		var stored   = _sessionStore.Load();
		var pending  = stored.PendingEmailSignIn;

		// With no pending row the page starts empty; the address is not kept either.
		if (pending == null)
			return new();

		var clientNow = _timeProvider.GetUtcNow();

		// Both can be present for a moment while a sign-in is being completed - the tokens arrive before the page has cleared it - and then the tokens
		// are the answer. A pending attempt that has run out of time is nothing to return to either.
		if (stored.Tokens != null || pending.ExpiresAt <= clientNow)
			return new() {
					Address      = pending.Address,
			};

		// The waits were stored as instants on this machine's clock; they are laid onto the timestamp that keeps time now.
		long start = _timeProvider.GetTimestamp();

		return new() {
				Address = pending.Address,
				Challenge = new(pending.ChallengeId,
				                pending.ExpiresAt,
				                pending.ResendAt,
				                pending.CodeLength,
				                null),
				WrongCodes = pending.WrongCodes,
				ResendAt = After(start, pending.ResendAt - clientNow),
				ExpiresAt = After(start, pending.ExpiresAt - clientNow),
		};
	}

	/// <summary>
	/// Writes or clears the pending page in the store, keeping what else is there.
	/// </summary>
	/// <remarks>
	/// Quiet when there is no stored session yet to write it into.
	/// </remarks>
	void Persist(PendingEmailSignIn? pending) {
		// TryLoad failing writes nothing, so a pending sign-in on a machine with no stored session
		// does not survive a restart.
		if (!_sessionStore.TryLoad(out var stored))
			return;

		_sessionStore.Save(stored with {
				PendingEmailSignIn = pending,
		});
	}

	/// <summary>Makes a state the page, and announces it.</summary>
	/// <param name="state">The new state.</param>
	void Update(EmailSignInState state) {
		State = state;
		// Raised after State is set, so a handler always reads the new state.
		StateChanged?.Invoke(this, EventArgs.Empty);
	}
}
