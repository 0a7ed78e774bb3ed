using MivoRa.Configurations.Contracts.Entities;

namespace MivoRa.Configurations.Contracts
{
    public interface IConfiguration
    {
        /// <summary>
        /// This build's version, as the API and the catalog compare it ("1.2.3").
        /// </summary>
        string ClientVersion { get; }
    }

    /// <summary>
    /// Settings fixed for the life of the process.
    /// </summary>
    public interface IStaticConfiguration
    {
        string StorageFolder { get; }

        ApiEnvironment Api { get; }
    }
}
