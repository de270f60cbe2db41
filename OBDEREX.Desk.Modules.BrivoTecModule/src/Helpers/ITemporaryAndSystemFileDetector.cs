/*
 * Contract for one yes/no check on whether a file path counts as temporary or system.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Helpers;

public interface ITemporaryAndSystemFileDetector
{
    bool IsTempOrSystem(string filePath);
}
