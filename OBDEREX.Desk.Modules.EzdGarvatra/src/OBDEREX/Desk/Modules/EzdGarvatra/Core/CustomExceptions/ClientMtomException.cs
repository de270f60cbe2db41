/*
 * Defines a serializable exception that carries only a message and can be rebuilt from serialized
 * data.
 */
using System;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.CustomExceptions;

[Serializable]
public class ClientMtomException : Exception
{
    public ClientMtomException(string message) : base(message)
    {
    }

    protected ClientMtomException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
