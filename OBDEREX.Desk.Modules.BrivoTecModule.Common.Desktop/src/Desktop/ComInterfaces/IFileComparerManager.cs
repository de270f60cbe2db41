/*
 * Declares one synchronous call, UruchomSkryptPorownawczy, which takes two file paths.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface IFileComparerManager
{
    void UruchomSkryptPorownawczy(string path, string path2);
}
