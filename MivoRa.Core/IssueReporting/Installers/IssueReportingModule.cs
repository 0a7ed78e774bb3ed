/*
 * Autofac module that registers the issue reporter as one shared service, created eagerly.
 */
using Autofac;
using MivoRa.IssueReporting;

#nullable enable

namespace MivoRa.IssueReporting.Installers
{
    public class IssueReportingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Resolvable only through its interfaces, not as the concrete IssueReporter type.
            builder.RegisterType<IssueReporter>().AsImplementedInterfaces().SingleInstance().AutoActivate();
        }
    }
}
