/*
 * Registers five client service components with Autofac, each exposed under every interface it
 * implements and shared as a single instance per container.
 */
using Autofac;
using MivoRa.Client.Logic.Services;

namespace MivoRa.Client.Logic.Services.Installers;

public class ServicesLogicModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Because only interfaces are registered, consumers must request an interface; resolving a
        // concrete class fails.
        builder.RegisterType<ProcessCommunicationStarter>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<VpnServiceCaller>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<UpdateServiceCaller>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ServiceManager>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ClientControllerListener>().AsImplementedInterfaces().SingleInstance();
    }
}
