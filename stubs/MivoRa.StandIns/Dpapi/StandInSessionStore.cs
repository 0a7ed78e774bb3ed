// Stands in for Windows DPAPI (CurrentUser scope) under ProtectedSessionStore off Windows: the
// envelope is sealed with AES-GCM under a key kept in a file only this user may read, made on
// first use beside the storage folder.
using System.Security.Cryptography;
using MivoRa.Client.Logic.Auth.Sessions;
using MivoRa.Configurations.Contracts;
using MivoRa.Logging.Contracts;

namespace MivoRa.StandIns.Dpapi;

public sealed class StandInSessionStore(ILogger logger, IStaticConfiguration configuration)
    : ProtectedSessionStore(logger, configuration)
{
    private const int NonceBytes = 12, TagBytes = 16;

    private readonly string _keyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(configuration.StorageFolder))!, "dpapi-standin.key");

    protected override byte[] Protect(byte[] plain)
    {
        byte[] nonce = RandomNumberGenerator.GetBytes(NonceBytes), tag = new byte[TagBytes], cipher = new byte[plain.Length];
        using (AesGcm aes = new(Key(), TagBytes))
            aes.Encrypt(nonce, plain, cipher, tag);
        return [.. nonce, .. tag, .. cipher];
    }

    protected override byte[] Unprotect(byte[] sealed_)
    {
        if (sealed_.Length < NonceBytes + TagBytes)
            throw new CryptographicException("not a sealed session");
        byte[] plain = new byte[sealed_.Length - NonceBytes - TagBytes];
        using (AesGcm aes = new(Key(), TagBytes))
            aes.Decrypt(sealed_.AsSpan(0, NonceBytes), sealed_.AsSpan(NonceBytes + TagBytes), sealed_.AsSpan(NonceBytes, TagBytes), plain);
        return plain;
    }

    private byte[] Key()
    {
        if (File.Exists(_keyPath))
            return File.ReadAllBytes(_keyPath);
        Directory.CreateDirectory(Path.GetDirectoryName(_keyPath)!);
        byte[] key = RandomNumberGenerator.GetBytes(32);
        using (FileStream file = new(_keyPath, new FileStreamOptions
        {
            Mode = FileMode.CreateNew, Access = FileAccess.Write,
            UnixCreateMode = OperatingSystem.IsWindows() ? null : UnixFileMode.UserRead | UnixFileMode.UserWrite,
        }))
            file.Write(key);
        return key;
    }
}
