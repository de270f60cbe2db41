/*
 * Serializable exception that carries only a message and adds no data of its own.
 */
using System;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CustomException
{
    [Serializable]
    public class AddTimestampException : Exception
    {
        public AddTimestampException(string message) : base(message)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, as the Serializable attribute requires.
        /// </summary>
        protected AddTimestampException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
