/*
 * Declares one asynchronous operation, SignFilesAsync, which is driven by the
 * ArgumentyStartuResponse startup arguments.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface ISignaturesManager
{
    Task SignFilesAsync(ArgumentyStartuResponse argumentyStartu);
}
