namespace MivoRa.Session.Vpn;

/// <param name="Descriptor">string describing the endpoint</param>
/// <param name="Type">secret delivery: <c>file</c> or <c>store</c></param>
/// <param name="Carrier">secret pathname (<c>file</c>) or KeyStore alias (<c>store</c>)</param>
/// <param name="Identity">the authentication identity component (username, or
/// <c>user\domain</c>)</param>
/// <param name="Remembers">whether the consumer's network remembers the password</param>
public abstract record Access(
    string Descriptor, string Type, string Carrier, string Identity, bool Remembers
);

/// <typeparam name="N">the network's settings shape</typeparam>
public sealed record Access<N>(
    N Network,
    string Descriptor, string Type, string Carrier, string Identity, bool Remembers
) : Access(Descriptor, Type, Carrier, Identity, Remembers);
