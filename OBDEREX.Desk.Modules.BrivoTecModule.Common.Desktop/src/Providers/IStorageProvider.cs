/*
 * Resolves a session directory from string parts. It writes byte-array or Stream content under an
 * id and a file name, and returns a string.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;

public interface IStorageProvider
{
    string GetOrCreateSessionDirectory(params string[] parametry);

    Task<string> WriteFileToPath(byte[] content, string id, string fileName);

    Task<string> WriteFileToPath(Stream content, string id, string fileName);
}
