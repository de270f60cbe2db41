/*
 * Lists rotations as degree strings: x from 0 to 3 times 90 gives "0", "90", "180", "270".
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Consts;

using System.Linq;

public static class Rotations
{
    public static string[] RotationOptions { get; } = Enumerable
        .Range(0, 4)
        .Select(x => (x * 90).ToString())
        .ToArray();
}
