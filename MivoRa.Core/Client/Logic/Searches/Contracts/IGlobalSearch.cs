using MivoRa.Client.Logic.Servers.Contracts.Models;

namespace MivoRa.Client.Logic.Searches.Contracts;

public interface IGlobalSearch
{
    /// <summary>The countries whose code or name matches the typed text.</summary>
    List<Country> Search(string input);
}
