using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using Autofac;
using MivoRa.Configurations.Contracts;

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

    /// <summary>
    /// The user's settings, kept in Settings.json in the storage folder. A missing or unreadable
    /// file gives the defaults: no user, the system's language.
    /// </summary>
    public class ClientSettings : ISettings, IGlobalSettings
    {
        private const string FILE_NAME = "Settings.json";

        private readonly string _filePath;
        private readonly Lock _file = new();
        private Stored _stored;

        public ClientSettings(IStaticConfiguration configuration)
        {
            _filePath = Path.Combine(configuration.StorageFolder, FILE_NAME);
            _stored = Read(_filePath);
        }

        public string? UserId
        {
            get => _stored.UserId;
            set
            {
                lock (_file)
                {
                    _stored = _stored with { UserId = value };
                    Directory.CreateDirectory(Path.GetDirectoryName(_filePath)!);
                    File.WriteAllText(_filePath, JsonSerializer.Serialize(_stored));
                }
            }
        }

        public string Language => _stored.Language ?? CultureInfo.CurrentUICulture.Name;

        private static Stored Read(string path)
        {
            try
            {
                return File.Exists(path) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(path)) ?? new() : new();
            }
            catch (JsonException)
            {
                return new();
            }
        }

        private sealed record Stored(
            [property: JsonPropertyName("user_id")] string? UserId = null,
            [property: JsonPropertyName("language")] string? Language = null);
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
