using System.Diagnostics;
using System.IO;

namespace OBDEREX.Desk.IO;

/// <summary>
/// Starts programs and opens files (written from its callers: LaunchFile, LaunchFileNoValidation).
/// </summary>
public class ProcessesManager : LazyBase<ProcessesManager, ProcessesManager>
{
    /// <summary>
    /// Opens an existing file through the system's file associations; a missing file throws
    /// FileNotFoundException.
    /// </summary>
    public Process LaunchFile(string file)
    {
        if (!File.Exists(file))
        {
            throw new FileNotFoundException(file, file);
        }

        return LaunchFileNoValidation(file, true);
    }

    /// <summary>
    /// Starts the file or program as given, without checking that it exists; the arguments are
    /// passed one by one. With useShellExecute the system's file associations choose the program.
    /// </summary>
    public Process LaunchFileNoValidation(string file, bool useShellExecute = true, params string[] args)
    {
        var startInfo = new ProcessStartInfo(file) { UseShellExecute = useShellExecute };
        foreach (var arg in args)
        {
            startInfo.ArgumentList.Add(arg);
        }

        return Process.Start(startInfo);
    }
}

/// <summary>
/// The registered IProcessesManager: the shared ProcessesManager.
/// </summary>
public class ProcessesManagerImpl : IProcessesManager
{
    public Process LaunchFile(string file) => ProcessesManager.Instance.LaunchFile(file);
}
