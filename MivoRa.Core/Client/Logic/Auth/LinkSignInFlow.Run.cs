using MivoRa.Client.Logic.Auth.Api;
using MivoRa.Client.Logic.Auth.Contracts;
using MivoRa.Client.Logic.Auth.Contracts.Models;
using MivoRa.Logging.Contracts;
using MivoRa.Logging.Contracts.Events.UserLogs;

namespace MivoRa.Client.Logic.Auth;

public partial class LinkSignInFlow {

	/// <summary>
	/// The flow's core: gets a link for this device, shows its code, and checks it until it is answered; a code that expired unanswered is replaced by a new one.
	/// </summary>
	/// <remarks>A link that cannot be had ends the attempt: the page says why and nothing retries on its own.</remarks>
	async Task RunAsync(CancellationToken ct) {
		// A code still on display from a link given up on stays there while the next is fetched.
		Update(new(LinkSignInStep.Starting, State.UserCode, State.Url));

		while (true) {
			LinkChallenge code;

			try { code = await _linkSignIn.StartLinkAsync(_sessionStore.Load().DeviceId, ct); } catch (ApiException e) when (e.Code == "update_required") {
				Update(new(LinkSignInStep.Unavailable));

				return;
			} catch (Exception e) when (e is ApiException || IsTransient(e, ct)) {
				_logger.Warn<UserLog>("Sign in with your phone: no link could be had.", e);

				Update(new(LinkSignInStep.Failed, ErrorText: e.Message, ErrorKey: ApiReach.MessageKey(e)));

				return;
			}

			// The challenge's own text leaves the poll secret out.
			_logger.Info<UserLog>($"Sign in with your phone: {code}.");

			Update(new(LinkSignInStep.AwaitingApproval, code.UserCode, code.Url));

			if (await PollAsync(code, ct))
				return;
		}
	}
}
