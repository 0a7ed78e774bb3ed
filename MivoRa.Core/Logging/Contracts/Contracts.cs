namespace MivoRa.Logging.Contracts
{
    /// <summary>
    /// The category names what part of the program an entry is about; it is written with the entry.
    /// </summary>
    public interface ILogger
    {
        void Info<TCategory>(string message);

        void Warn<TCategory>(string message, Exception? exception = null);

        void Error<TCategory>(string message, Exception? exception = null, int eventId = 0);
    }

    public interface ILoggerConfiguration
    {
        /// <summary>
        /// The file every entry is appended to.
        /// </summary>
        string FilePath { get; }
    }

    public interface ILogCleaner;
}

namespace MivoRa.Logging.Contracts.Events.AppLogs
{
    public class AppLog;
}

namespace MivoRa.Logging.Contracts.Events.ApiLogs
{
    public class ApiErrorLog;
}

namespace MivoRa.Logging.Contracts.Events.UserLogs
{
    public class UserLog;
}

namespace MivoRa.Logging.Contracts.Events.OperatingSystemLogs
{
    public class OperatingSystemLog;
}
