/*
 * Async contract for adding, removing and clearing entries in a recent-documents list, keyed by
 * file path.
 */
using System.Threading.Tasks;

namespace QUADARIO.Module.Common.Interfaces;

public interface IRecentDocs
{
    Task AddFile(string path);
    Task ClearAll();
    Task RemoveFile(string path);
}
