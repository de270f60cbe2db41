namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

/// <summary>
/// JSON serialization abstraction used instead of a direct library dependency.
/// </summary>
public interface IJsonSerializer
{
    string Serialize(object model);

    /// <summary>
    /// Formatuje do podanej klasy dostarczony ciąg znaków
    /// </summary>
    TModel Deserialize<TModel>(string jsonData);
}
