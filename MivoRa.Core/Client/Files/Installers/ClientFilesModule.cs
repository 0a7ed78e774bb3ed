/*
 * Autofac module that registers UserFileReaderWriter as one container-wide shared instance.
 */
using Autofac;
using MivoRa.Client.Files;

namespace MivoRa.Client.Files.Installers;

public class ClientFilesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Only its interfaces are exposed, so resolving the concrete class itself would fail.
        _ = builder.RegisterType<UserFileReaderWriter>().AsImplementedInterfaces().SingleInstance();
    }
}
