using Google.Protobuf.WellKnownTypes;
using MivoRa.Common.Core.Networking;
using MivoRa.EntityMapping.Common;
using MivoRa.ProcessCommunication.Contracts;

namespace MivoRa.ProcessCommunication.EntityMapping.Common.Core.Networking
{
    /// <summary>The tunnel's state across the link, field by field; the service and the client both map with it.</summary>
    public class VpnStatusMapper : IMapper<VpnState, VpnStateMessage>
    {
        public VpnStateMessage Map(VpnState entity)
        {
            VpnStateMessage message = new() { Status = (int)entity.Status, Error = (int)entity.Error, SessionId = entity.SessionId };
            if (entity.CountryCode is { } country)
                message.CountryCode = country;
            if (entity.End is { } end)
                message.End = end;
            if (entity.Failure is { } failure)
                message.Failure = failure;
            if (entity.LeaseEnd is { } leaseEnd)
                message.LeaseEnd = Timestamp.FromDateTimeOffset(leaseEnd);
            return message;
        }

        public VpnState Map(VpnStateMessage contract) =>
            new((VpnStatus)contract.Status, (VpnError)contract.Error, contract.SessionId,
                contract.HasCountryCode ? contract.CountryCode : null, contract.HasEnd ? contract.End : null,
                contract.HasFailure ? contract.Failure : null, contract.LeaseEnd?.ToDateTimeOffset());
    }
}

namespace MivoRa.ProcessCommunication.EntityMapping.Update
{
    /// <summary>Marks the update mappers' assembly for ServerProcessCommunicationModule; no update crosses the link yet.</summary>
    public class ReleaseMapper;
}
