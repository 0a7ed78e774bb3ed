namespace MivoRa.Common.Core.Networking;

/// <summary>
/// Why a connection failed, in the client's terms: one vocabulary for the service's end reasons
/// (TunnelErrors.Of) and the client's own connect failures (TunnelRequestSource).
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
