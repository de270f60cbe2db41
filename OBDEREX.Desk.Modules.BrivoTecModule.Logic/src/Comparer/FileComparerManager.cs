/*
 * Runs an external comparison script on two file paths and blocks until the script exits. The
 * script file name and the argument template come from application constants, and both paths are
 * formatted into the arguments. The process starts hidden, through the shell, from the
 * application's base directory. Information and verbose log entries mark the start, and a verbose
 * entry marks the end.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.Comparer;

[ExcludeFromCodeCoverage]
public class FileComparerManager : IFileComparerManager
{
    private static readonly ILogger _logger = LoggerProvider.Instance.ForContext(typeof(FileComparerManager));

    /// <summary>
    /// Uruchom skrypt do porównywania plików
    /// </summary>
    public void UruchomSkryptPorownawczy(string path, string path2)
    {
       
       _logger.Information(OpisyLogow.FILE_COMPARER_START);
       _logger.Verbose(OpisyLogow.FILE_COMPARER_DETAIL);
       using (Process process = new Process())
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = DaneAplikacji.FILE_COMPARER_SCRIPT_FILENAME,
                WorkingDirectory = PathsProvider.PathCombine(AppDomain.CurrentDomain.BaseDirectory),
                Arguments = string.Format(DaneAplikacji.FILE_COMPARER_ARGS, path, path2),
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = true
            };

            process.StartInfo = startInfo;

            _logger.Verbose(OpisyLogow.FILE_COMPARER_START, path, path2);

            process.Start();
            // There is no timeout, so the calling thread waits as long as the script runs.
            process.WaitForExit();

           _logger.Verbose(OpisyLogow.FILE_COMPARER_STOP, path, path2);

            process.Close();
        }
    }
}
