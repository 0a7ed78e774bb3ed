/*
 * Registers, as an extension on Autofac's builder, one shared logger configuration whose file path
 * is computed from the static configuration.
 */
using System;

using Autofac;

using MivoRa.Configurations.Contracts;
using MivoRa.Logging.Contracts;

namespace MivoRa.Logging.Installers
{
    public static class LoggerConfigurator
    {
        public static ContainerBuilder RegisterLoggerConfiguration(this ContainerBuilder builder,
            Func<IStaticConfiguration, string> filePathFunction)
        {
            // The path function runs lazily when the configuration is first resolved, so
            // IStaticConfiguration must be registered in the container by then.
            builder
                .Register(c => new LoggerConfiguration(filePathFunction(c.Resolve<IStaticConfiguration>())))
                .As<ILoggerConfiguration>()
                .SingleInstance();

            return builder;
        }
    }
}
