/*
 * Defines a serializable exception that carries only a message; the protected constructor lets the
 * base class restore it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.CustomExceptions;

[Serializable]
public class RunScopeNotFoundException : Exception
{
    public RunScopeNotFoundException(string message) : base(message)
    {
    }

    protected RunScopeNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
