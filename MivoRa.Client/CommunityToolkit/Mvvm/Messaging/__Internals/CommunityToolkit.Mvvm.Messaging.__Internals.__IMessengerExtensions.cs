using System;
using System.ComponentModel;

#pragma warning disable

namespace CommunityToolkit.Mvvm.Messaging.__Internals;

internal static partial class __IMessengerExtensions
{
    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Dialogs.Tray.TrayAppShellViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Dialogs.Tray.TrayAppShellViewModel _)
        where TToken : IEquatable<TToken>
    {
        // Static, so it captures nothing. The returned delegate carries no per-recipient state,
        // and one instance can serve every TrayAppShellViewModel. The token comes in as an
        // argument rather than through a closure for the same reason.
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            // The recipient arrives as object because every registrator shares one delegate shape.
            // A recipient of an unrelated type throws InvalidCastException here, before anything
            // is registered. A subclass passes the cast but gets only this type's message set.
            var castedRecipient = (global::MivoRa.Client.UI.Dialogs.Tray.TrayAppShellViewModel)recipient;
            // With a token, a registration only matches sends that use an equal token. A
            // LanguageChangedMessage sent with no token, or with an unequal one, never reaches
            // this handler. TToken must be IEquatable so the messenger can compare tokens by value
            // rather than by reference.
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
        }

        // The parameter named _ is never read and only steers overload resolution by its static
        // type. A null cast to TrayAppShellViewModel is enough to select this method.
        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingShellViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingShellViewModel _)
    {
        // Without a token, every registration goes to the messenger's default channel. These
        // handlers see only messages sent without a token, never those sent with one.
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            // The cast also fails for null recipients only when the messenger is later asked to
            // store them. The cast itself lets null through, so an empty recipient surfaces in
            // Register below, not here.
            var castedRecipient = (global::MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingShellViewModel)recipient;
            // If the recipient already holds a registration for a message type on the same
            // channel, Register throws InvalidOperationException. The calls run in order, so a
            // throw on a later line leaves the earlier types registered. Unregister before running
            // this again on the same recipient.
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            // Each tokenless Register form requires the recipient to implement IRecipient for that
            // message type. Dropping the interface from the view model turns this line into a
            // build error rather than a silent missing subscription.
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingShellViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingShellViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingShellViewModel)recipient;
            // This list must match the tokenless registrator above. Otherwise the troubleshooting
            // view would subscribe to a different set of messages depending on whether a token is
            // passed.
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Login.LoginPageViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Login.LoginPageViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Login.LoginPageViewModel)recipient;
            // The login page takes four message types, the most of the sign-in screens.
            // Registration order does not set delivery order, because each message type is
            // dispatched on its own when it is sent.
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
            // LoggedOutMessage and LoggedInMessage are separate types. A send of one never reaches
            // the handler for the other, so the page must handle both to follow a full sign-out
            // and sign-in cycle.
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedOutMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedInMessage>(castedRecipient);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Login.LoginPageViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Login.LoginPageViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Login.LoginPageViewModel)recipient;
            // Same four types as the tokenless login registrator. Add or remove a type in both
            // places together.
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedOutMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedInMessage, TToken>(castedRecipient, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Login.Pages.SignInCodePageViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Login.Pages.SignInCodePageViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            // Only the language and shutdown notices are taken here. This page receives no sign-in
            // or sign-out messages through this registrator, unlike the login page.
            var castedRecipient = (global::MivoRa.Client.UI.Login.Pages.SignInCodePageViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Login.Pages.SignInCodePageViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Login.Pages.SignInCodePageViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Login.Pages.SignInCodePageViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Login.Pages.SignInPageViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Login.Pages.SignInPageViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Login.Pages.SignInPageViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Login.Pages.SignInPageViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Login.Pages.SignInPageViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Login.Pages.SignInPageViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.MainWindowShellViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.MainWindowShellViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            var castedRecipient = (global::MivoRa.Client.UI.MainWindowShellViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.MainWindowShellViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.MainWindowShellViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            var castedRecipient = (global::MivoRa.Client.UI.MainWindowShellViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Main.Components.ConnectionErrorViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Main.Components.ConnectionErrorViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Main.Components.ConnectionErrorViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
            // ConnectionErrorMessage and ConnectionStatusChangedMessage each reach their own
            // Receive overload. Nothing here orders one relative to the other, so handlers must
            // not assume which arrives first.
            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionErrorMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage>(castedRecipient);
            // This view subscribes to LoggingOutMessage, not to the LoggedOutMessage the login
            // page uses. The two are distinct types, so a send of either one reaches only its own
            // subscribers.
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggingOutMessage>(castedRecipient);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Main.Components.ConnectionErrorViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Main.Components.ConnectionErrorViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Main.Components.ConnectionErrorViewModel)recipient;
            // Keep these five types in step with the tokenless connection-error registrator above.
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionErrorMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggingOutMessage, TToken>(castedRecipient, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Main.Components.TitleBarMenuViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Main.Components.TitleBarMenuViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Main.Components.TitleBarMenuViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
            // The title bar follows sign-in state through AuthenticationStatusChanged instead of
            // the LoggedIn and LoggedOut pair. A send of those two types does not reach it.
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged>(castedRecipient);
            // Update-state notices come from the Updates contracts. This is the only registrator
            // here that subscribes to them.
            messenger.Register<global::MivoRa.Client.Logic.Updates.Contracts.ClientUpdateStateChangedMessage>(castedRecipient);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Main.Components.TitleBarMenuViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Main.Components.TitleBarMenuViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Main.Components.TitleBarMenuViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.AuthenticationStatusChanged, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Updates.Contracts.ClientUpdateStateChangedMessage, TToken>(castedRecipient, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
            // The connection card takes six message types, more than any other view here. One user
            // action that changes status, recents, settings and the server list at once can
            // produce up to four separate Receive calls, in whatever order they are sent.
            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Logic.Recents.Contracts.Messages.RecentConnectionsChangedMessage>(castedRecipient);
            // SettingChangedMessage is one type for every setting. The card is called for each
            // setting change and has to filter inside its handler, since registration cannot
            // narrow by setting.
            messenger.Register<global::MivoRa.Client.Settings.Contracts.Messages.SettingChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Logic.Servers.Contracts.Messages.ServerListChangedMessage>(castedRecipient);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2,T3}"/> instance to register all messages.
    /// </summary>
    /// <typeparam name="TToken">The type of token to use to pick the messages to register.</typeparam>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2,T3}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object, TToken> CreateAllMessagesRegistratorWithToken<TToken>(global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentViewModel _)
        where TToken : IEquatable<TToken>
    {
        static void RegisterAll(IMessenger messenger, object recipient, TToken token)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentViewModel)recipient;
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Connection.Contracts.Messages.ConnectionStatusChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Recents.Contracts.Messages.RecentConnectionsChangedMessage, TToken>(castedRecipient, token);
            // Same six types as the tokenless card registrator. Keep the lists identical so a
            // token changes only the channel, not the subscriptions.
            messenger.Register<global::MivoRa.Client.Settings.Contracts.Messages.SettingChangedMessage, TToken>(castedRecipient, token);
            messenger.Register<global::MivoRa.Client.Logic.Servers.Contracts.Messages.ServerListChangedMessage, TToken>(castedRecipient, token);
        }

        return RegisterAll;
    }

    /// <summary>
    /// Creates an <see cref="Action{T1,T2}"/> instance to register all messages.
    /// </summary>
    /// <param name="_">Unused; selects the overload for <see cref="global::MivoRa.Client.UI.Main.Home.Card.DefaultConnections.DefaultConnectionSelectorViewModel"/>.</param>
    /// <returns>An <see cref="Action{T1,T2}"/> instance responsible to register all messages for a given input type.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This method is not intended to be called directly by user code")]
    public static Action<IMessenger, object> CreateAllMessagesRegistrator(global::MivoRa.Client.UI.Main.Home.Card.DefaultConnections.DefaultConnectionSelectorViewModel _)
    {
        static void RegisterAll(IMessenger messenger, object recipient)
        {
            var castedRecipient = (global::MivoRa.Client.UI.Main.Home.Card.DefaultConnections.DefaultConnectionSelectorViewModel)recipient;
            // The default-connection selector shares three types with the connection card but
            // registers them in another order. That difference has no effect, since order only
            // matters when a Register call throws partway through.
            messenger.Register<global::MivoRa.Client.Localization.Contracts.Messages.LanguageChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Common.Messages.ApplicationStoppedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Settings.Contracts.Messages.SettingChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Logic.Servers.Contracts.Messages.ServerListChangedMessage>(castedRecipient);
            messenger.Register<global::MivoRa.Client.Logic.Recents.Contracts.Messages.RecentConnectionsChangedMessage>(castedRecipient);
            // LoggedInMessage is taken here but LoggedOutMessage is not. A sign-out reaches this
            // view only if one of the other registered notices is sent with it.
            messenger.Register<global::MivoRa.Client.Logic.Auth.Contracts.Messages.LoggedInMessage>(castedRecipient);
        }

        return RegisterAll;
    }
}
