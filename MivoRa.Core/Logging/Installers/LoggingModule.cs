/*
 * Autofac module that registers the structured logger and the log cleaner, each as one
 * container-wide instance behind its interface.
 */
using Autofac;

using MivoRa.Logging;
using MivoRa.Logging.Contracts;

namespace MivoRa.Logging.Installers
{
    /// <summary>
    /// Регистрирует встроенное логирование.
    /// </summary>
    public class LoggingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Because of SingleInstance, every ILogger consumer shares the same StructuredLogger
            // object.
            builder.RegisterType<StructuredLogger>()
                .As<ILogger>()
                .SingleInstance();

            builder.RegisterType<LogCleaner>()
                .As<ILogCleaner>()
                .SingleInstance();
        }
    }
}
