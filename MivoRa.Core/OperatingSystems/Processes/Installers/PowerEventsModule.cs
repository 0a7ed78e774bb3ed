/*
 * Registers PowerEventNotifier with Autofac as one shared instance, resolvable through every
 * interface it implements.
 */
using Autofac;
using MivoRa.OperatingSystems.PowerEvents;

namespace MivoRa.OperatingSystems.Processes.Installers;

public class PowerEventsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<PowerEventNotifier>().AsImplementedInterfaces().SingleInstance();
    }
}
