/*
 * Registers EntityMapper with Autofac as one shared instance, resolved through its interfaces, not
 * its concrete type.
 */
using Autofac;
using MivoRa.EntityMapping;

namespace MivoRa.EntityMapping.Installers;

public class EntityMappingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<EntityMapper>().AsImplementedInterfaces().SingleInstance();
    }
}
