/*
 * Autofac module that registers ServiceFactory as the container's IServiceFactory when loaded into
 * a builder.
 */
using Autofac;
using MivoRa.OperatingSystems.Services.Contracts;

namespace MivoRa.OperatingSystems.Services.Installers
{
    public class ServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // SingleInstance makes every resolution share one factory object.
            builder.RegisterType<ServiceFactory>().As<IServiceFactory>().SingleInstance();
        }
    }
}
