namespace MivoRa.Client.Logic.Auth.Contracts;

/// <summary>
/// Platform-invariant error keys produced by the email sign-in flow.
/// Platform UIs look these up in their own resource files.
/// </summary>
public static class EmailSignInErrors
{
	/// <summary>
	/// These values are resource-file lookup keys. Renaming one breaks the lookup in every platform
	/// UI.
	/// </summary>
	public const string INVALID      = "SignIn_Email_Error_Invalid";
	public const string RATE_LIMITED = "SignIn_Email_Error_RateLimited";
	public const string UNAVAILABLE  = "SignIn_Email_Error_Unavailable";
	public const string CODE_WRONG   = "SignIn_Email_Error_CodeWrong";
	public const string CODE_EXPIRED = "SignIn_Email_Error_CodeExpired";
	public const string CODE_EXHAUSTED = "SignIn_Email_Error_CodeExhausted";
	public const string NETWORK        = "SignIn_Email_Error_Network";
}
