using MivoRa.Update.Files.Downloadable;

namespace MivoRa.Update.Contracts;

/// <summary>
/// An update file fetched over HTTP into a local file of a known size.
/// </summary>
public interface IDownloadableFile
{
    /// <param name="refused">The validator of a copy that failed its check before: that copy is not downloaded again.</param>
    /// <returns>The validator of the copy downloaded, or null where the server names none.</returns>
    Task<HttpValidator?> Download(
        string url,
        string filename,
        long size,
        HttpValidator? refused,
        CancellationToken cancellationToken
    );
}
