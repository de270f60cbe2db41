using System.IO;
using System.Threading.Tasks;
using OBDEREX.Desk.Common.Providers;

namespace OBDEREX.Desk.IO.Helpers;

/// <summary>
/// Paths and file writes of the sessions (written from its callers: Combine, SessionDirectory,
/// WriteFileToPath, CreateFileStream).
/// </summary>
public class PathHelper : LazyBase<PathHelper, PathHelper>
{
    public string Combine(params string[] parts) => Path.Combine(parts);

    /// <summary>
    /// The folder of a session under the sessions folder, created if missing.
    /// </summary>
    public string SessionDirectory(params string[] parts)
    {
        var path = Path.Combine([PathsProvider.Instance.SessionDirectory(), .. parts]);
        Directory.CreateDirectory(path);
        return path;
    }

    public FileStream CreateFileStream(string path, FileMode mode, FileAccess access, FileShare share) =>
        new(path, mode, access, share);

    /// <summary>
    /// Writes the content to path/fileName, replacing an existing file, and returns the full path.
    /// </summary>
    public async Task<string> WriteFileToPath(byte[] content, string path, string fileName)
    {
        Directory.CreateDirectory(path);
        var file = Path.Combine(path, fileName);
        await File.WriteAllBytesAsync(file, content);
        return file;
    }

    /// <summary>
    /// Copies the stream from its current position to path/fileName and returns the full path.
    /// </summary>
    public async Task<string> WriteFileToPath(Stream content, string path, string fileName)
    {
        Directory.CreateDirectory(path);
        var file = Path.Combine(path, fileName);
        await using var fileStream = CreateFileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read);
        await content.CopyToAsync(fileStream);
        return file;
    }
}
