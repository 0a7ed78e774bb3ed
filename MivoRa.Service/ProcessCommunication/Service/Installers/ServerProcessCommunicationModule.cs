/*
 * Registers the gRPC server as one shared instance under IGrpcServer, then uses an extension
 * method to register mappers keyed by VpnStatusMapper and ReleaseMapper.
 */
using Autofac;
using MivoRa.EntityMapping.Common.Installers.Extensions;
using MivoRa.ProcessCommunication.Contracts;
using MivoRa.ProcessCommunication.EntityMapping.Common.Core.Networking;
using MivoRa.ProcessCommunication.EntityMapping.Update;
using MivoRa.ProcessCommunication.Service;

namespace MivoRa.ProcessCommunication.Service.Installers;

/// <summary>
/// Autofac module for registering gRPC server (Service process).
/// Server hosts the service.
/// </summary>
public class ServerProcessCommunicationModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Because of As<IGrpcServer>(), the server resolves only through its interface, and
        // SingleInstance gives every consumer the same object for the container's lifetime.
        builder.RegisterType<GrpcServer>().As<IGrpcServer>().SingleInstance();
        RegisterMappers(builder);
    }

    private static void RegisterMappers(ContainerBuilder builder)
    {
        builder.RegisterAllMappersInAssembly<VpnStatusMapper>();
        builder.RegisterAllMappersInAssembly<ReleaseMapper>();
    }
}
