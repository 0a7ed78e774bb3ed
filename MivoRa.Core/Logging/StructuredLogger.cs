using System.Text.Json;
using System.Text.Json.Serialization;

using MivoRa.Logging.Contracts;

namespace MivoRa.Logging
{
    /// <summary>
    /// Writes each entry as one JSON line (time, level, category, message, exception) to the
    /// configured file, so a multi-line stack trace still stays one entry.
    /// </summary>
    public class StructuredLogger : ILogger
    {
        private static readonly JsonSerializerOptions _json = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };

        // One lock for every logger of the process: the service's host and its tunnel write one file.
        private static readonly Lock _file = new();

        private readonly ILoggerConfiguration _configuration;

        public StructuredLogger(ILoggerConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void Info<TCategory>(string message) => Write<TCategory>("Info", message, null, 0);

        public void Warn<TCategory>(string message, Exception? exception = null) =>
            Write<TCategory>("Warn", message, exception, 0);

        public void Error<TCategory>(string message, Exception? exception = null, int eventId = 0) =>
            Write<TCategory>("Error", message, exception, eventId);

        private void Write<TCategory>(string level, string message, Exception? exception, int eventId)
        {
            string line = JsonSerializer.Serialize(new Entry(DateTimeOffset.Now, level, typeof(TCategory).Name,
                message, exception?.ToString(), eventId == 0 ? null : eventId), _json);
            try
            {
                lock (_file)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_configuration.FilePath))!);
                    File.AppendAllText(_configuration.FilePath, line + Environment.NewLine);
                }
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // A log that cannot be written must not break the work being logged.
            }
        }

        private sealed record Entry(
            [property: JsonPropertyName("time")] DateTimeOffset Time,
            [property: JsonPropertyName("level")] string Level,
            [property: JsonPropertyName("category")] string Category,
            [property: JsonPropertyName("message")] string Message,
            [property: JsonPropertyName("exception")] string? Exception,
            [property: JsonPropertyName("event_id")] int? EventId);
    }

    public class LoggerConfiguration : ILoggerConfiguration
    {
        public LoggerConfiguration(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }

    public class LogCleaner : ILogCleaner;
}
