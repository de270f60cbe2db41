using System.Diagnostics;

namespace OBDEREX.Desk.IO;

/// <summary>
/// Opens files with the program the system associates with them (sessions of the BrivoTec module).
/// </summary>
public interface IProcessesManager
{
    /// <summary>
    /// Opens an existing file; the returned process is the opener the system started.
    /// </summary>
    Process LaunchFile(string file);
}
