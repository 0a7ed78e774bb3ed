/*
 * Registers GlobalSearch in the Autofac container, so each interface it implements resolves to one
 * shared instance.
 */
using Autofac;
using MivoRa.Client.Logic.Searches;

namespace MivoRa.Client.Logic.Searches.Installers;

public class SearchesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<GlobalSearch>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }
}
