/*
 * Defines a serializable exception that carries only a message and has no constructor taking an
 * inner exception.
 */
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.CustomExceptions;

[Serializable]
public class JobDataMapNotFoundException : Exception
{
    public JobDataMapNotFoundException(string message) : base(message) { }

    protected JobDataMapNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
