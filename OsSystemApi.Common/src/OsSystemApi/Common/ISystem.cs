/*
 * Declares the platform-neutral system contract, which covers the OS kind, the work-area size,
 * printer queries, and error reporting from a message plus variable arguments.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace OsSystemApi.Common;

public interface ISystem
{
    SystemType Type { get; }
    double WorkAreaWidth { get; }
    double WorkAreaHeight { get; }

    List<string> GetPrinters();

    string GetDefaultPrinter();

    [ExcludeFromCodeCoverage] void SendError(string message, params object[] args);
}
