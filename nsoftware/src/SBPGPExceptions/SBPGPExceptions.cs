/*
 * Declares the PGP exception hierarchy. EElPGPException derives from EZalreNoError, and every
 * other class here derives from it, either directly or through an intermediate class such as
 * EElPGPStreamException, EElPGPPacketException, EElPGPKeyException,
 * EElPGPInvalidSignatureException or EElPGPInvalidPGPPacketSequence. Each constructor takes only a
 * message string and passes it up the chain unchanged, so the classes differ only by type. Callers
 * choose how broadly to handle errors by the type they catch, since catching an intermediate class
 * also catches every class below it. C# ignores declaration order, so a subclass may appear above
 * its base.
 */
using SBBaseClasses;

namespace SBPGPExceptions {
#region Class EElPGPWriterException

	/// <summary>
	/// Sits directly under EElPGPException, not under the stream classes, so a handler for
	/// EElPGPStreamException does not catch it.
	/// </summary>
	public class EElPGPWriterException : EElPGPException
	{
		public EElPGPWriterException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion

#region Class EElPGPException

	/// <summary>
	/// This is the root of the hierarchy, so a catch for this type catches every exception class
	/// declared here. In a try statement, any catch for a subclass must come before a catch for
	/// this type, or C# rejects the later clause as unreachable.
	/// </summary>
	public class EElPGPException : EZalreNoError
	{
		public EElPGPException(string AMessage) : base(AMessage)
		{
		}
	}
#endregion
	
#region Class EElPGPUserException

	public class EElPGPUserException : EElPGPException
	{
		public EElPGPUserException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidDataException

	public class EElPGPInvalidDataException : EElPGPException
	{
		public EElPGPInvalidDataException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInternalException

	public class EElPGPInternalException : EElPGPException
	{
		public EElPGPInternalException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPStreamException

	/// <summary>
	/// Seven stream exception classes derive directly from this one, and
	/// EElPGPIntegrityViolationException and EElPGPInvalidCRCException sit one level further down,
	/// so catching this type covers all nine.
	/// </summary>
	public class EElPGPStreamException : EElPGPException
	{
		public EElPGPStreamException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPVerifyingStreamException

	/// <summary>
	/// Derives from EElPGPStreamException and is unrelated to EElPGPInvalidSignatureException, so a
	/// handler for signature exceptions does not catch it.
	/// </summary>
	public class EElPGPVerifyingStreamException : EElPGPStreamException
	{
		public EElPGPVerifyingStreamException(string AMessage) : base(AMessage)
		{				
		}
	}							
#endregion
	
#region Class EElPGPReaderException

	public class EElPGPReaderException : EElPGPException
	{
		public EElPGPReaderException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidTypeCastException

	public class EElPGPInvalidTypeCastException : EElPGPException
	{
		public EElPGPInvalidTypeCastException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
						
#region Class EElPGPInvalidPacketException

	/// <summary>
	/// Shares the EElPGPPacketException base with EElPGPInvalidPacketTypeException, so one catch of
	/// that base covers both.
	/// </summary>
	public class EElPGPInvalidPacketException : EElPGPPacketException
	{
		public EElPGPInvalidPacketException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion

#region Class EElPGPPacketException

	public class EElPGPPacketException : EElPGPException
	{
		public EElPGPPacketException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidPacketTypeException
						
	public class EElPGPInvalidPacketTypeException : EElPGPPacketException
	{
		public EElPGPInvalidPacketTypeException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion

#region Class EElPGPInvalidS2KException

	public class EElPGPInvalidS2KException : EElPGPException
	{
		public EElPGPInvalidS2KException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidSignatureException

	/// <summary>
	/// Catching this type also catches the two subpacket exceptions derived from it.
	/// </summary>
	public class EElPGPInvalidSignatureException : EElPGPException
	{
		public EElPGPInvalidSignatureException(string AMessage) : base(AMessage)
		{
		}
	}
#endregion
	
#region Class EElPGPInvalidSignatureSubpacketsException

	public class EElPGPInvalidSignatureSubpacketsException : EElPGPInvalidSignatureException
	{
		public EElPGPInvalidSignatureSubpacketsException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion

#region Class EElPGPInvalidSignatureSubpacketException

	/// <summary>
	/// This class is a sibling of EElPGPInvalidSignatureSubpacketsException, not derived from it.
	/// Each must be caught on its own or through EElPGPInvalidSignatureException.
	/// </summary>
	public class EElPGPInvalidSignatureSubpacketException : EElPGPInvalidSignatureException
	{
		public EElPGPInvalidSignatureSubpacketException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidKeyException

	/// <summary>
	/// This is the only class here derived from EElPGPKeyException.
	/// </summary>
	public class EElPGPInvalidKeyException : EElPGPKeyException
	{
		public EElPGPInvalidKeyException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPKeyException

	public class EElPGPKeyException : EElPGPException
	{
		public EElPGPKeyException(string AMessage) : base(AMessage)
		{
		}
	}
#endregion
	
#region Class EElPGPInvalidPGPPacketSequence

	/// <summary>
	/// Derives from EElPGPException, not from EElPGPPacketException. A catch for the packet base
	/// therefore misses this class and its three subclasses for public key, secret key and keyring
	/// sequences.
	/// </summary>
	public class EElPGPInvalidPGPPacketSequence : EElPGPException
	{	
		public EElPGPInvalidPGPPacketSequence(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidPGPPublicKeyPacketSequence

	public class EElPGPInvalidPGPPublicKeyPacketSequence : EElPGPInvalidPGPPacketSequence
	{
		public EElPGPInvalidPGPPublicKeyPacketSequence(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidPGPSecretKeyPacketSequence

	public class EElPGPInvalidPGPSecretKeyPacketSequence : EElPGPInvalidPGPPacketSequence
	{
		public EElPGPInvalidPGPSecretKeyPacketSequence(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidPGPKeyringPacketSequence

	public class EElPGPInvalidPGPKeyringPacketSequence : EElPGPInvalidPGPPacketSequence
	{
		public EElPGPInvalidPGPKeyringPacketSequence(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPUnsupportedAlgorithmException

	public class EElPGPUnsupportedAlgorithmException : EElPGPException
	{
		public EElPGPUnsupportedAlgorithmException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPNotImplementedException

	public class EElPGPNotImplementedException : EElPGPException
	{
		public EElPGPNotImplementedException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidArgException

	public class EElPGPInvalidArgException : EElPGPException
	{
		public EElPGPInvalidArgException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion


#region EElPGPDecryptionStreamException

	public class EElPGPDecryptionStreamException : EElPGPStreamException
	{
		public EElPGPDecryptionStreamException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion

#region Class EElPGPIntegrityViolationException

	/// <summary>
	/// Sits two levels under EElPGPStreamException, through EElPGPDecryptionStreamException, so a
	/// catch for either base also catches it.
	/// </summary>
	public class EElPGPIntegrityViolationException : EElPGPDecryptionStreamException
	{
		public EElPGPIntegrityViolationException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion

#region Class EElPGPEncryptionStreamException

	public class EElPGPEncryptionStreamException : EElPGPStreamException
	{
		public EElPGPEncryptionStreamException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPDearmoringStreamException

	public class EElPGPDearmoringStreamException : EElPGPStreamException
	{
		public EElPGPDearmoringStreamException(string AMessage) : base(AMessage)
		{
		}
	}
#endregion
	
#region Class EElPGPInvalidCRCException

	/// <summary>
	/// Sits under EElPGPDearmoringStreamException, so a dearmoring handler also receives this CRC
	/// error.
	/// </summary>
	public class EElPGPInvalidCRCException : EElPGPDearmoringStreamException
	{
		public EElPGPInvalidCRCException(string AMessage) : base(AMessage)
		{
		}
	}
#endregion

#region Class EElPGPCompressionStreamException

	public class EElPGPCompressionStreamException : EElPGPStreamException
	{
		public EElPGPCompressionStreamException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPDecompressionStreamException

	/// <summary>
	/// Derives straight from EElPGPStreamException, not from EElPGPCompressionStreamException, so
	/// the two are caught separately unless the stream base is caught.
	/// </summary>
	public class EElPGPDecompressionStreamException : EElPGPStreamException
	{
		public EElPGPDecompressionStreamException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPSigningStreamException

	public class EElPGPSigningStreamException : EElPGPStreamException
	{
		public EElPGPSigningStreamException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion
	
#region Class EElPGPInvalidOperationException

	public class EElPGPInvalidOperationException : EElPGPException
	{
		public EElPGPInvalidOperationException(string AMessage) : base(AMessage)
		{				
		}
	}
#endregion

}
