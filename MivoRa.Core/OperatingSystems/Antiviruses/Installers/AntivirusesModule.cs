/*
 * Autofac module that registers the antivirus products provider as one shared instance.
 */
using Autofac;

namespace MivoRa.OperatingSystems.Antiviruses.Installers;

public class AntivirusesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Consumers can resolve it only through its interfaces, not by its concrete type.
        builder.RegisterType<AntivirusProductsProvider>().AsImplementedInterfaces().SingleInstance();
    }
}
