/*
 * Defines an exception carrying a message and, optionally, the inner exception it wraps.
 */
using System;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.CustomExceptions;

public class PKCS11CertProviderException : Exception
{
    public PKCS11CertProviderException(string message) : base(message)
    {
    }

    public PKCS11CertProviderException(string message, Exception exception) : base(message, exception)
    {
    }
}
