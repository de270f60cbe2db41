/*
 * Declares a serializable exception that carries a caller-supplied message and can be rebuilt from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.CustomExceptions
{
    [Serializable]
    public class PobierzPlikException : Exception
    {
        public PobierzPlikException(string message) : base(message)
        {
        }

        /// <summary>
        /// This constructor restores the exception's state from SerializationInfo during
        /// deserialization.
        /// </summary>
        protected PobierzPlikException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
