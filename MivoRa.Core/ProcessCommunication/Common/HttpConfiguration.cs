/*
 * Holds constant key names for the paths and versions of a client process, a service process and
 * an installed service.
 */
namespace MivoRa.ProcessCommunication.Common;

public class HttpConfiguration
{
    public const string CLIENT_PROCESS_PATH = "ClientProcessPath";
    public const string SERVICE_PROCESS_PATH = "ServiceProcessPath";
    public const string INSTALLED_SERVICE_PATH = "InstalledServicePath";
    public const string CLIENT_PROCESS_VERSION = "ClientProcessVersion";
    public const string SERVICE_PROCESS_VERSION = "ServiceProcessVersion";
    public const string INSTALLED_SERVICE_VERSION = "InstalledServiceVersion";
}
