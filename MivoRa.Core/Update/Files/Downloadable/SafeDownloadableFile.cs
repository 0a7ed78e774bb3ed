/*
 * Wraps another downloader so that a cancelled download always surfaces as
 * OperationCanceledException, and any other failure as AppUpdateException.
 */
using MivoRa.Update.Contracts;

namespace MivoRa.Update.Files.Downloadable;

public class SafeDownloadableFile(IDownloadableFile origin) : IDownloadableFile
{
    private readonly IDownloadableFile _origin = origin;

    public async Task<HttpValidator?> Download(
        string url,
        string filename,
        long size,
        HttpValidator? refused,
        CancellationToken cancellationToken
    )
    {
        try
        {
            return await _origin.Download(url, filename, size, refused, cancellationToken);
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            throw; /* its own message: the user stopped it */
        }
        catch (Exception caught) when (cancellationToken.IsCancellationRequested)
        {
            // Once the token is cancelled, any other exception, such as a network error raised by
            // the abort, becomes a cancellation carrying that token.
            throw new OperationCanceledException(
                "The update download was cancelled.",
                caught,
                cancellationToken
            );
        }
        catch (Exception thrown)
        {
            // Even an AppUpdateException from the origin is wrapped again; it survives as the
            // inner exception.
            throw new AppUpdateException("Failed to download update", thrown);
        }
    }
}
