using System.Globalization;
using Autofac;

namespace MivoRa.Client.Settings.Contracts
{
    public interface ISettings
    {
        /// <summary>
        /// The signed-in account, or null.
        /// </summary>
        string? UserId { get; set; }
    }

    public interface IGlobalSettings
    {
        /// <summary>
        /// The language the app speaks and asks the API for.
        /// </summary>
        string Language { get; }
    }
}

namespace MivoRa.Client.Settings
{
    using MivoRa.Client.Settings.Contracts;

    /// <summary>The user's settings for this run: the signed-in account, and the system's language.</summary>
    public class ClientSettings : ISettings, IGlobalSettings
    {
        public string? UserId { get; set; }

        public string Language => CultureInfo.CurrentUICulture.Name;
    }
}

namespace MivoRa.Client.Settings.Installers
{
    public class SettingsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One instance, so a change made through either interface is seen through the other.
            builder.RegisterType<ClientSettings>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
