/*
 * Registers three NRPT types with the Autofac container when this module loads.
 */
using Autofac;

namespace MivoRa.OperatingSystems.NRPT.Installers;

public class NameResolutionPolicyTableModule : global::Autofac.Module
{
    #region Methods
    protected override void Load(global::Autofac.ContainerBuilder builder)
    {
		// Each type resolves only through its interfaces, and SingleInstance makes every
		// resolution share one object per container.
		builder.RegisterType<NrptInvoker>().AsImplementedInterfaces().SingleInstance();
		builder.RegisterType<NrptWatchdogScheduler>().AsImplementedInterfaces().SingleInstance();
		builder.RegisterType<NrptWatchdogStarter>().AsImplementedInterfaces().SingleInstance();
    }
    #endregion
}
