using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Autofac.Core.Resolving.Pipeline;
using CommunityToolkit.Mvvm.Messaging;
using MivoRa.Client.EventMessaging.Contracts;

namespace MivoRa.Client.EventMessaging.Installers;

/// <summary>
/// One messenger per container. Every component that receives messages is registered with it
/// when the container makes an instance of it, whichever module registered the component.
/// </summary>
public class EventMessagingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Weak references: a receiver lives as long as the container (or its owner) keeps it.
        builder.RegisterType<WeakReferenceMessenger>().As<IMessenger>().SingleInstance();
        builder.RegisterType<EventMessageSender>().As<IEventMessageSender>().SingleInstance();
    }

    protected override void AttachToComponentRegistration(IComponentRegistryBuilder componentRegistry,
        IComponentRegistration registration)
    {
        if (!registration.Activator.LimitType.GetInterfaces().Any(i =>
                i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEventMessageReceiver<>)))
        {
            return;
        }

        registration.PipelineBuilding += (_, pipeline) =>
            pipeline.Use(PipelinePhase.Activation, MiddlewareInsertionMode.EndOfPhase, (context, next) =>
            {
                next(context);
                if (context.NewInstanceActivated)
                {
                    context.Resolve<IMessenger>().RegisterAll(context.Instance!);
                }
            });
    }
}
