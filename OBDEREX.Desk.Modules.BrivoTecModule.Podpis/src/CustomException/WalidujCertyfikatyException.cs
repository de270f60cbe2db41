/*
 * Serializable exception that holds just a message string, with no extra fields beyond the base
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CustomException
{
    [Serializable]
    public class WalidujCertyfikatyException : Exception
    {
        public WalidujCertyfikatyException(string message) : base(message)
        {
        }

        /// <summary>
        /// Restores the exception from serialization data so it can be deserialized.
        /// </summary>
        protected WalidujCertyfikatyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
