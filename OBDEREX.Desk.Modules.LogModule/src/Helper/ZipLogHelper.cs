using ICSharpCode.SharpZipLib.Zip;

namespace OBDEREX.Desk.Modules.LogModule.Helper;

public interface IZipLogHelper
{
    /// <summary>
    /// Packs every file under sourceDirectory (with its relative path) into zipFilePath and
    /// returns zipFilePath.
    /// </summary>
    string CreateZip(string sourceDirectory, string zipFilePath);
}

public class ZipLogHelper : IZipLogHelper
{
    public string CreateZip(string sourceDirectory, string zipFilePath)
    {
        using var zip = new ZipOutputStream(File.Create(zipFilePath));
        foreach (var file in Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories))
        {
            // Log files are still open for writing by the logger, so they are read with
            // FileShare.ReadWrite.
            using var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            zip.PutNextEntry(new ZipEntry(ZipEntry.CleanName(Path.GetRelativePath(sourceDirectory, file)))
            {
                DateTime = File.GetLastWriteTime(file)
            });
            source.CopyTo(zip);
            zip.CloseEntry();
        }

        return zipFilePath;
    }
}
