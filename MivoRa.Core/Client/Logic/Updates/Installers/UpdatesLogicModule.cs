/*
 * Registers UpdatesManager with Autofac as one shared instance, resolvable through the interfaces
 * it implements rather than its own type.
 */
using Autofac;
using MivoRa.Client.Logic.Updates;

namespace MivoRa.Client.Logic.Updates.Installers
{
    public class UpdatesLogicModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // AutoActivate creates the instance when the container is built, even if nothing ever
            // resolves it.
            builder.RegisterType<UpdatesManager>()
                .AsImplementedInterfaces()
                .AutoActivate()
                .SingleInstance();
        }
    }
}
