/*
 * Defines a serializable exception raised with a message, optionally wrapping the underlying
 * exception as its inner exception.
 */
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.CustomExceptions;

[Serializable]
public class ExecuteZapisPlikuException : Exception
{
    public ExecuteZapisPlikuException(string message) : base(message) { }
    public ExecuteZapisPlikuException(string message, Exception exception) : base(message,exception) { }

    /// <summary>
    /// Rebuilds the exception from serialized data.
    /// </summary>
    protected ExecuteZapisPlikuException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
