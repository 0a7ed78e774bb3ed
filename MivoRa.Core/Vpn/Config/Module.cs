/*
 * Registers the NRPT wrapper once per container, under every interface it implements.
 */
using Autofac;
using MivoRa.Vpn.NRPT;

namespace MivoRa.Vpn.Config;

public class Module : global::Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<NrptWrapper>().AsImplementedInterfaces().SingleInstance();
    }
}
