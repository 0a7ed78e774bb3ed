using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace CommunityToolkit.Mvvm.Messaging.__Internals;

/// <summary>
/// Generated type with helpers to simplify messenger subscriptions.
/// </summary>
[GeneratedCode("CommunityToolkit.Mvvm.SourceGenerators.IMessengerRegisterAllGenerator", "8.4.0.0")]
[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
[EditorBrowsable(EditorBrowsableState.Never)]
[Obsolete("This type is not intended to be used directly by user code")]
[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicMethods)]
internal static partial class __IMessengerExtensions
{
    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Handlers.WelcomeOverlayHandler"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Handlers.WelcomeOverlayHandler _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.Handlers.WelcomeOverlayHandler obj = (global::MivoRa.Client.Handlers.WelcomeOverlayHandler)recipient;

            messenger.Register<global::MivoRa.Client.Core.Messages.HomePageDisplayedAfterLoginMessage, TToken>(obj, token);
            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Activation.MainWindowActivator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Activation.MainWindowActivator _)
    {
        return RegisterAllMainWindowActivator;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Activation.MainWindowActivator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Activation.MainWindowActivator _)
        where TToken : IEquatable<TToken>
    {
        return RegisterAllMainWindowActivatorWithToken<TToken>;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Activation.MainWindowOverlayActivator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Activation.MainWindowOverlayActivator _)
    {
        return RegisterAllMainWindowOverlayActivator;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Activation.MainWindowOverlayActivator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Activation.MainWindowOverlayActivator _)
        where TToken : IEquatable<TToken>
    {
        return RegisterAllMainWindowOverlayActivatorWithToken<TToken>;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Activation.TrayAppWindowActivator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Activation.TrayAppWindowActivator _)
    {
        return RegisterAllTrayAppWindowActivator;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Activation.TrayAppWindowActivator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Activation.TrayAppWindowActivator _)
        where TToken : IEquatable<TToken>
    {
        return RegisterAllTrayAppWindowActivatorWithToken<TToken>;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Activation.TroubleshootingWindowActivator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Activation.TroubleshootingWindowActivator _)
    {
        return RegisterAllTroubleshootingWindowActivator;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Activation.TroubleshootingWindowActivator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Activation.TroubleshootingWindowActivator _)
        where TToken : IEquatable<TToken>
    {
        return RegisterAllTroubleshootingWindowActivatorWithToken<TToken>;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.ConnectionsViewNavigator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Navigation.ConnectionsViewNavigator _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.Services.Navigation.ConnectionsViewNavigator obj = (global::MivoRa.Client.Services.Navigation.ConnectionsViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Servers.Contracts.Messages.ServerListChangedMessage>(obj);
            messenger.Register<global::MivoRa.Client.Logic.Recents.Contracts.Messages.RecentConnectionsChangedMessage>(obj);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedInMessage>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.ConnectionsViewNavigator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Navigation.ConnectionsViewNavigator _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.Services.Navigation.ConnectionsViewNavigator obj = (global::MivoRa.Client.Services.Navigation.ConnectionsViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Servers.Contracts.Messages.ServerListChangedMessage, TToken>(obj, token);
            messenger.Register<global::MivoRa.Client.Logic.Recents.Contracts.Messages.RecentConnectionsChangedMessage, TToken>(obj, token);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedInMessage, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.DetailsViewNavigator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Navigation.DetailsViewNavigator _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.Services.Navigation.DetailsViewNavigator obj = (global::MivoRa.Client.Services.Navigation.DetailsViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.DetailsViewNavigator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Navigation.DetailsViewNavigator _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.Services.Navigation.DetailsViewNavigator obj = (global::MivoRa.Client.Services.Navigation.DetailsViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.MainViewNavigator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Navigation.MainViewNavigator _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.Services.Navigation.MainViewNavigator obj = (global::MivoRa.Client.Services.Navigation.MainViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage>(obj);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedOutMessage>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.MainViewNavigator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Navigation.MainViewNavigator _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.Services.Navigation.MainViewNavigator obj = (global::MivoRa.Client.Services.Navigation.MainViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage, TToken>(obj, token);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedOutMessage, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator obj = (global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator obj = (global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.SettingsViewNavigator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Navigation.SettingsViewNavigator _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.Services.Navigation.SettingsViewNavigator obj = (global::MivoRa.Client.Services.Navigation.SettingsViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.SettingsViewNavigator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Navigation.SettingsViewNavigator _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.Services.Navigation.SettingsViewNavigator obj = (global::MivoRa.Client.Services.Navigation.SettingsViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.TrayAppViewNavigator"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Navigation.TrayAppViewNavigator _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.Services.Navigation.TrayAppViewNavigator obj = (global::MivoRa.Client.Services.Navigation.TrayAppViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Navigation.TrayAppViewNavigator"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Navigation.TrayAppViewNavigator _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.Services.Navigation.TrayAppViewNavigator obj = (global::MivoRa.Client.Services.Navigation.TrayAppViewNavigator)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Selection.ApplicationIconSelector"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.Services.Selection.ApplicationIconSelector _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.Services.Selection.ApplicationIconSelector obj = (global::MivoRa.Client.Services.Selection.ApplicationIconSelector)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage>(obj);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged>(obj);
            messenger.Register<global::MivoRa.Client.Logic.Servers.Contracts.Messages.ServerListChangedMessage>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.Services.Selection.ApplicationIconSelector"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.Services.Selection.ApplicationIconSelector _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.Services.Selection.ApplicationIconSelector obj = (global::MivoRa.Client.Services.Selection.ApplicationIconSelector)recipient;

            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage, TToken>(obj, token);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged, TToken>(obj, token);
            messenger.Register<global::MivoRa.Client.Logic.Servers.Contracts.Messages.ServerListChangedMessage, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel obj = (global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel)recipient;

            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(obj);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel obj = (global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel)recipient;

            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(obj, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageViewModel"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageViewModel obj = (global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageViewModel)recipient;

            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(obj);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(obj);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageViewModel"/> type.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register to.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageViewModel obj = (global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageViewModel)recipient;

            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(obj, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(obj, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Registers all messages handled by the <see cref="global::MivoRa.Client.UI.Dialogs.Tray.TrayAppShellViewModel"/> type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Dialogs.Tray.TrayAppShellViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            global::MivoRa.Client.UI.Dialogs.Tray.TrayAppShellViewModel obj = (global::MivoRa.Client.UI.Dialogs.Tray.TrayAppShellViewModel)recipient;

            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(obj);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(obj);
        }

        return RegisterAll;
    }
}
