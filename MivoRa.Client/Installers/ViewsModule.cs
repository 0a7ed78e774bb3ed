using Autofac;
using MivoRa.Client.Common.Dispatching;
using MivoRa.Client.Core.Bases;
using MivoRa.Client.Core.Bases.ViewModels;
using MivoRa.Client.Localization;
using MivoRa.Client.Services.Activation;
using MivoRa.Client.Services.Browsing;
using MivoRa.Client.Services.Navigation;

namespace MivoRa.Client.Installers;

/// <summary>The app's own services and its view models.</summary>
public class ViewsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<LocalizationProvider>().AsImplementedInterfaces().SingleInstance();
        // Made on first use, which is on the UI thread: the views resolve their view models there.
        builder.Register(_ => new UIThreadDispatcher(SynchronizationContext.Current)).AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ViewModelHelper>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<UrlsBrowser>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<MainViewNavigator>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<LoginViewNavigator>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<TrayAppViewNavigator>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<MainWindowActivator>().AsSelf().AsImplementedInterfaces().SingleInstance();
        // One of each: a view shown again, and the navigator that asks which page is shown, meet
        // the same view model.
        builder.RegisterAssemblyTypes(ThisAssembly).AssignableTo<ViewModelBase>().AsSelf().SingleInstance();
    }
}
