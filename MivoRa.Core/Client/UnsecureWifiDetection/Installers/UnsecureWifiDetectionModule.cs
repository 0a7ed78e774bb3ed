/*
 * Registers NetworkClient in Autofac as one shared instance, resolvable through its implemented
 * interfaces.
 */
namespace MivoRa.Client.UnsecureWifiDetection.Installers;

using Autofac;
using MivoRa.Client.UnsecureWifiDetection;

public class UnsecureWifiDetectionModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<NetworkClient>()
            .AsImplementedInterfaces()
            .AutoActivate()
            .SingleInstance();
    }
}
