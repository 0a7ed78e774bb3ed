namespace MivoRa.Common.Core.Networking;

/// <summary>
/// Why a connection failed, in the client's terms: one vocabulary for the service's end reasons
/// (027 TunnelErrors.Of) and the client's own connect failures (030 TunnelRequestSource).
/// </summary>
public enum VpnError
{
    None,
    GeneralError,
    ConnectionTimedOut,
    PreSharedKeyProblem,
    ConnectionError,
    TunnelServerCommunicationLost,
    InternetConnectionDown,
    GatewayEndpointNotReady,
    NotReady,
    ActivationTimeout,
    NetworkBlocked,
    NetworkIntercepted,
    NetworkUnreachable,
    ClockSkew,
    UpdateRequired,
    Conflict,
    CapacityExhausted,
    ServerUnavailable,
    NoServer,
    Api,
    Server,
    Unexpected,
}
