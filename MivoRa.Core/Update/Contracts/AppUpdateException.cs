namespace MivoRa.Update.Contracts;

/// <summary>
/// An update that could not be fetched or applied.
/// </summary>
public class AppUpdateException(string message, Exception? innerException = null) : Exception(message, innerException)
{
    /// <summary>
    /// What went wrong, for reports ("disk_space", "sha256_mismatch_known"); null where nothing more is known.
    /// </summary>
    public string? Kind { get; init; }
}
