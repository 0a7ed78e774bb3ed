/*
 * Three block states; None has value zero, so it is the default.
 */
namespace MivoRa.Session;

public enum NetworkBlock
{
    None,
    Blocked,
    DataSaver,
}
