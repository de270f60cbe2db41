/*
 * Holds two labels, "Model 1" and "Model 2", built once when the type initializes.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Consts;

using System.Linq;

public static class QRModel
{
    public static readonly string[] Models = Enumerable.Range(1, 2)
        .Select(x => $"Model {x}")
        .ToArray();
}
