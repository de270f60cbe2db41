/*
 * Declares X509 types: a packed key-file header, the certificate validate event, validity outcomes
 * and a validity period.
 */
using System;
using System.Runtime.InteropServices;
namespace SBX509
{
	/// <summary>
	/// With Pack 1 and six uint fields, the struct is 24 bytes, laid out in field order with no
	/// padding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct TPVKHeader
	{
		public uint magic;
		public uint reserved;
		public uint keytype;
		public uint encrypted;
		public uint saltlen;
		public uint keylen;
	}
	public delegate void TSBCertificateValidateEvent(Object Sender, TElX509Certificate X509Certificate, ref TSBCertificateValidity Validity, ref int Reason);
	public enum TSBCertificateValidity : int
	{
		cvOk = 0,
		cvSelfSigned = 1,
		cvInvalid = 2,
		cvStorageError = 3,
		cvChainUnvalidated = 4
	}
	public struct TValidity
	{
		public DateTime NotBefore;
		public DateTime NotAfter;
	}
}
