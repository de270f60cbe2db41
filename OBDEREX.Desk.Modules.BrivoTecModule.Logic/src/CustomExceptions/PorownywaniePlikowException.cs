/*
 * Defines a serializable exception whose message can be joined with two file values.
 */
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.CustomExceptions;
[Serializable]
public class PorownywaniePlikowException : Exception
{
    public PorownywaniePlikowException(string message) : base(message) { }
    /// <summary>
    /// Joins the three parts with single spaces, so message "Differ" with files "a.txt" and "b.txt"
    /// gives "Differ a.txt b.txt".
    /// </summary>
    public PorownywaniePlikowException(string message, string file1, string file2) : base($"{message} {file1} {file2}") { }

    protected PorownywaniePlikowException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
