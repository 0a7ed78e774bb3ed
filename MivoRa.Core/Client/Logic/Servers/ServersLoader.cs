using MivoRa.Client.EventMessaging.Contracts;
using MivoRa.Client.Logic.Servers.Contracts;
using MivoRa.Client.Logic.Servers.Contracts.Messages;
using MivoRa.Client.Logic.Servers.Contracts.Models;

namespace MivoRa.Client.Logic.Servers;

/// <summary>The countries the catalog last gave; a list that differs from the one held is sent on.</summary>
public class ServersLoader(IEventMessageSender eventMessageSender) : IServersLoader
{
    /// <summary>
    /// Readers take the whole list without a lock; each set swaps in a new list and never changes
    /// the held one.
    /// </summary>
    private volatile IReadOnlyList<Country> _countries = [];

    public int GetCountryCount() => _countries.Count;

    public IReadOnlyList<Country> GetCountries() => _countries;

    public bool HasAnyCountries() => _countries.Count > 0;

    public void SetCountries(IEnumerable<Country> countries)
    {
        // Copied first, so a lazy sequence is read once and later changes to the source are not
        // seen.
        List<Country> list = countries.ToList();
        IReadOnlyList<Country> previous = _countries;
        _countries = list;
        // Compares code and availability in order only: a reorder counts as a change, while a
        // change to any other field sends nothing.
        if (!list.Select(c => (c.Code, c.Availability)).SequenceEqual(previous.Select(c => (c.Code, c.Availability))))
            eventMessageSender.Send(new ServerListChangedMessage());
    }
}
