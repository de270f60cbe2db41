/*
 * An exception type that carries a message and an optional inner cause, and that can be rebuilt
 * from serialized data.
 */
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Communication.CustomExceptions {
    [Serializable]
    public class SendArgumentsException : Exception {
        public SendArgumentsException(string message) : base(message) { }

        public SendArgumentsException(string message, Exception exception) : base(message, exception) {}

        /// <summary>
        /// Called while deserializing to restore the exception's state.
        /// </summary>
        protected SendArgumentsException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
