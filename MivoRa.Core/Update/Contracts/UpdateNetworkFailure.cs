namespace MivoRa.Update.Contracts;

/// <summary>
/// One failed attempt to fetch an update file. The file and the attempt's details go into
/// <see cref="Exception.Data"/>, which reports carry with the exception.
/// </summary>
public class UpdateNetworkFailure : Exception
{
    public UpdateNetworkFailure(string message, string file, string result,
        IReadOnlyDictionary<string, string> details, Exception? cause = null) : base(message, cause)
    {
        Result = result;
        Data["file"] = file;
        foreach (var (key, value) in details)
        {
            Data[key] = value;
        }
    }

    /// <summary>
    /// The short name of the failure ("stall", "size", "http_503", …), the report's result tag.
    /// </summary>
    public string Result { get; }

    /// <summary>
    /// Whether another attempt may succeed.
    /// </summary>
    public bool Retryable { get; init; }
}
