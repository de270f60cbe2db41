// Written from its callers (EdytorSzablonowMainViewModel, SzablonZDysku): the rule that a template
// name holds only characters allowed in a file name, the same set ZapisywanieSzablonu checks.
using System.IO;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;

internal static class TemplateNameValidationHelper
{
    private static readonly char[] InvalidChars =
        Path.GetInvalidFileNameChars().Concat(":;,.!?".ToCharArray()).ToArray();

    public const string AreAllCharactersValidMessage =
        "Nazwa szablonu zawiera niedozwolone znaki (znaki niedozwolone w nazwie pliku oraz : ; , . ! ?). ";

    /// <summary>An empty name passes; the other rules refuse it.</summary>
    public static bool AreAllCharactersValid(string name) =>
        string.IsNullOrEmpty(name) || name.Any(c => InvalidChars.Contains(c)) is false;
}
