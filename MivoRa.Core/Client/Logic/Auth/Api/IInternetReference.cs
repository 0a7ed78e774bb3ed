/*
 * Supplies a reading of one of three InternetReference outcomes.
 */
namespace MivoRa.Client.Logic.Auth.Api;

public interface IInternetReference
{
    InternetReference Read();
}
