using MivoRa.Configurations.Contracts;
using MivoRa.Configurations.Contracts.Entities;
using MivoRa.Configurations.Defaults;
using MivoRa.Observability;
using MivoRa.Serialization.Contracts;
using MivoRa.Serialization.Contracts.Json;

namespace MivoRa.Configurations
{
    public class Configuration : IConfiguration
    {
        public string ClientVersion { get; } =
            AppVersion.Of(typeof(Configuration).Assembly.GetName().Version ?? new Version(0, 0, 0, 0)).ToString();
    }

    public class StaticConfiguration : IStaticConfiguration
    {
        public string StorageFolder => DefaultConfiguration.StorageFolder;

        /// <summary>
        /// The environment file is read on first access and kept for the process.
        /// </summary>
        public ApiEnvironment Api => ApiEnvironments.Current;
    }
}

namespace MivoRa.Configurations.Json
{
    /// <summary>
    /// No configuration entity is read through an interface, so there is no pair to name.
    /// </summary>
    public class JsonContractDeserializer : IJsonContractDeserializer
    {
        /// <summary>
        /// Empty, so no interface maps to an implementation when configuration JSON is read.
        /// </summary>
        public IEnumerable<InterfaceImplementation> Get() => [];
    }
}

namespace MivoRa.Configurations.Repositories
{
    public class ConfigurationRepository;
}

namespace MivoRa.Configurations.Files
{
    public class ReleaseConfigurationFileManager;
}
