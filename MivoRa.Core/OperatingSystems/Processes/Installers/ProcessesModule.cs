/*
 * Registers two process-related services with the Autofac container so that each is resolved
 * through all its implemented interfaces and shared as one instance per container.
 */
using Autofac;
using MivoRa.OperatingSystems.Processes;

namespace MivoRa.OperatingSystems.Processes.Installers;

public class ProcessesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<CommandLineCaller>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder.RegisterType<PipeStreamProcessIdentifier>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }
}
