/*
 * Builds five labels, "Rozmiar 1" through "Rozmiar 5", once when the type initializes, and the
 * property returns that array.
 */
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Consts;

public static class FontSizes
{
    private static string[] fontSizes = Enumerable.Range(1, 5).Select(x => $"Rozmiar {x}").ToArray();
    public static string[] FontSizeOptions => fontSizes;
}
