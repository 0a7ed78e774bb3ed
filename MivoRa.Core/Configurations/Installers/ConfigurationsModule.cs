/*
 * Registers the JSON deserializer, configuration, repository and release file manager in an
 * Autofac container, each as one instance shared by every resolve.
 */
using Autofac;
using MivoRa.Configurations.Contracts;
using MivoRa.Configurations.Files;
using MivoRa.Configurations.Json;
using MivoRa.Configurations.Repositories;
using MivoRa.Serialization.Contracts.Json;

namespace MivoRa.Configurations.Installers;

public class ConfigurationsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        _ = builder.RegisterType<JsonContractDeserializer>().As<IJsonContractDeserializer>().SingleInstance();

        _ = builder.RegisterType<Configuration>().As<IConfiguration>().SingleInstance();
        _ = builder.RegisterType<StaticConfiguration>().As<IStaticConfiguration>().SingleInstance();

        // AsImplementedInterfaces exposes this type under every interface it implements, and with
        // SingleInstance all of them resolve to the same object.
        _ = builder.RegisterType<ConfigurationRepository>()
                   .AsImplementedInterfaces()
                   .SingleInstance();

        _ = builder.RegisterType<ReleaseConfigurationFileManager>()
                   .AsImplementedInterfaces()
                   .SingleInstance();
    }
}
