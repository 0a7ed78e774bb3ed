/*
 * Holds a registry subkey path and the value name for a pipe name.
 */
namespace MivoRa.ProcessCommunication.Common
{
    public static class NamedPipeConfiguration
    {
        public const string REGISTRY_PATH = @"SOFTWARE\MivoRa\gRPC";
        public const string REGISTRY_KEY = "PipeName";
    }
}
