// Types that only a module registration names. No line of the product calls them yet, so each is
// the plainest class that lets its module build and its container resolve it.

namespace MivoRa.Client.Logic.Updates
{
    /// <summary>Registered (and auto-activated) by UpdatesLogicModule.</summary>
    public class UpdatesManager;
}

namespace MivoRa.OperatingSystems.Processes
{
    /// <summary>Registered by ProcessesModule.</summary>
    public class CommandLineCaller;

    /// <summary>Registered by ProcessesModule.</summary>
    public class PipeStreamProcessIdentifier;
}

namespace MivoRa.OperatingSystems.Antiviruses
{
    /// <summary>Registered by AntivirusesModule.</summary>
    public class AntivirusProductsProvider;
}

namespace MivoRa.Client.Files
{
    /// <summary>Registered by ClientFilesModule.</summary>
    public class UserFileReaderWriter;
}

namespace MivoRa.OperatingSystems.PowerEvents
{
    /// <summary>Registered by PowerEventsModule.</summary>
    public class PowerEventNotifier;
}

namespace MivoRa.Client.UnsecureWifiDetection
{
    /// <summary>Registered (and auto-activated) by UnsecureWifiDetectionModule.</summary>
    public class NetworkClient;
}

namespace MivoRa.EntityMapping
{
    /// <summary>Registered by EntityMappingModule.</summary>
    public class EntityMapper;
}

namespace MivoRa.OperatingSystems.Services.Contracts
{
    /// <summary>The service ServicesModule registers ServiceFactory as.</summary>
    public interface IServiceFactory;
}

namespace MivoRa.OperatingSystems.Services
{
    /// <summary>Registered by ServicesModule.</summary>
    public class ServiceFactory : MivoRa.OperatingSystems.Services.Contracts.IServiceFactory;
}
