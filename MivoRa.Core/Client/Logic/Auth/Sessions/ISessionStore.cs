/*
 * Stores one StoredSession; TryLoad returning true guarantees a non-null session.
 */
using System.Diagnostics.CodeAnalysis;

namespace MivoRa.Client.Logic.Auth.Sessions;

public interface ISessionStore
{
    bool TryLoad([NotNullWhen(true)] out StoredSession? session);

    StoredSession Load();

    void Save(StoredSession session);
}
