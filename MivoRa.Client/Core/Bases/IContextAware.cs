namespace MivoRa.Client.Core.Bases;

/// <summary>A view that tells which view model it shows.</summary>
public interface IContextAware
{
    object? GetContext();
}
