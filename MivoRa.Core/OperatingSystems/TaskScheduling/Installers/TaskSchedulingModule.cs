/*
 * An Autofac module that registers TaskScheduler once, shared by every resolution.
 */
using Autofac;

namespace MivoRa.OperatingSystems.TaskScheduling.Installers;

public class TaskSchedulingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Resolvable only through its interfaces, not through its concrete type.
        builder.RegisterType<TaskScheduler>().AsImplementedInterfaces().SingleInstance();
    }
}
