namespace MivoRa.Client.Common.Enums;

/// <summary>Which flag a connection shows: a country's, or the sign of how it was chosen.</summary>
public enum FlagType
{
    Country,
    Fastest,
    Random,
    Latest,
    Gateway,
}
