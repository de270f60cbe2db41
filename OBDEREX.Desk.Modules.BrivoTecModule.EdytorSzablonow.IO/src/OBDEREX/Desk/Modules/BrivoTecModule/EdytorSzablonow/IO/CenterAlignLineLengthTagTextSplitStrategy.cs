namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Analizuje kod szablonu pod kątem występowania znaczników wyśrodkowania
/// </summary>
public abstract class CenterAlignLineLengthTagTextSplitStrategy : LineLengthTagTextSplitStrategy
{
    /// <summary>
    /// Matches a literal "[C]" marker that selects centring.
    /// </summary>
    protected const string CenterSuffix = @"(\[){1}C(\]){1}";
}
