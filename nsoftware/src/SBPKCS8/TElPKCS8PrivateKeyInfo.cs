/*
 * Parses and builds the plain PKCS#8 structure: a SEQUENCE of an INTEGER version 0, an algorithm
 * identifier sequence, an OCTET STRING with the raw private key, and an optional fourth element
 * that is accepted but not read. LoadFromBuffer clears the three fields first, so a failed load
 * leaves them empty or partly filled rather than holding an earlier key. SaveToBuffer writes them
 * back with version 0 and no fourth element. TElPKCS8PrivateKey reads and writes the fields
 * directly and uses this class both for plain keys and for decrypted plaintext.
 */
using System;

using SBASN1Tree;
using SBBaseClasses;
using static SBASN1.__Global;
using static SBPKCS7Utils.__Global;
using static SBPKCS8.__Global;
using static SBUtils.__Global;

namespace SBPKCS8
{
/// <summary>
	/// PKCS#8 private key info.
	/// </summary>
	public class TElPKCS8PrivateKeyInfo : TSBDisposableBase
	{
		
		protected internal byte[] FPrivateKeyAlgorithm;
		protected internal byte[] FPrivateKeyAlgorithmParams;
		protected internal byte[] FPrivateKey;
		
		
		protected internal void Clear()
		{
			SetLength(ref FPrivateKeyAlgorithm, 0);
			SetLength(ref FPrivateKeyAlgorithmParams, 0);
			SetLength(ref FPrivateKey, 0);
		}
		
		
		
		public override void Destroy()
		{
			ReleaseArrays(ref FPrivateKeyAlgorithm, ref FPrivateKeyAlgorithmParams, ref FPrivateKey);
			base.Destroy();
		}
		
		/// <summary>
		/// Loads <b>TElPKCS8PrivateKeyInfo</b> from memory buffer.
		/// </summary>
		/// <param name="Buffer">Buffer to read from.</param>
		/// <param name="StartIndex">Index to start reading from.</param>
		/// <param name="Count">Number of bytes to read.</param>
		/// <returns> Returns 0 on success or error number otherwise. </returns>
		public int LoadFromBuffer(byte[] Buffer, int StartIndex, int Count)
		{
			
			TElASN1ConstrainedTag Tag, VerTag;
			byte[] Ver = EmptyArray();
			Clear();
			Tag = TElASN1ConstrainedTag.CreateInstance();
			try
			{
				// Input that isn't ASN.1 gives INVALID_ASN_SEQUENCE, which TElPKCS8PrivateKey
				// turns into an incorrect-password error after decrypting; all structural
				// mismatches below give INVALID_FORMAT.
				if (!Tag.LoadFromBuffer(Buffer, StartIndex, Count))
					return SB_PKCS8_ERROR_INVALID_ASN_SEQUENCE;
				
				if ((Tag.Count != 1) || (!Tag.GetField(0).IsConstrained) || (Tag.GetField(0).TagId != SB_ASN1_SEQUENCE))
					return SB_PKCS8_ERROR_INVALID_FORMAT;
				
				VerTag = (TElASN1ConstrainedTag)((TElASN1CustomTag)Tag.GetField(0));
				// Three or four children: version, algorithm, key, and an optional fourth that is
				// never read.
				if ((VerTag.Count < 3) || (VerTag.Count > 4))
					return SB_PKCS8_ERROR_INVALID_FORMAT;
				
				
				
				if ((VerTag.GetField(0).IsConstrained) || (VerTag.GetField(0).TagId != SB_ASN1_INTEGER))
					return SB_PKCS8_ERROR_INVALID_FORMAT;
		
				Ver = ((TElASN1CustomTag)VerTag.GetField(0)).Content;
				// The version must be exactly one zero byte; e.g. content {0x01}, or {0x00, 0x00},
				// gives INVALID_VERSION.
				if ((Ver == null) || (Ver.Length != 1) || (Ver[0] != 0))
					return SB_PKCS8_ERROR_INVALID_VERSION;
				
				
				
				// An algorithm identifier error is returned unchanged, with FPrivateKey still
				// empty.
				var res = ProcessAlgorithmIdentifier(VerTag.GetField(1), ref FPrivateKeyAlgorithm, ref FPrivateKeyAlgorithmParams, false);
				if (res != 0)
					return res;
				if ((((TElASN1CustomTag)VerTag.GetField(2)).IsConstrained) || (VerTag.GetField(2).TagId != SB_ASN1_OCTETSTRING))
					return SB_PKCS8_ERROR_INVALID_FORMAT;
				FPrivateKey = ((TElASN1CustomTag)VerTag.GetField(2)).Content;
				return res;
			}
			finally
			{
				object TagObj = Tag;
				FreeAndNil(ref TagObj);
			}
		}
		
		/// <summary>
		/// Saves <b>TElPKCS8PrivateKeyInfo</b> into memory buffer.
		/// </summary>
		/// <param name="Buffer">Buffer to save to.</param>
		/// <param name="StartIndex">Index to start writing from.</param>
		/// <param name="Count">Size of the buffer; receives the required or written number of bytes.</param>
		/// <returns> Returns <b>true</b> if successful or <b>false</b> otherwise. </returns>
		public bool SaveToBuffer(byte[] Buffer, int StartIndex, ref int Count)
		{
			TElASN1ConstrainedTag Tag, PKCS8Tag;
			TElASN1SimpleTag PKCS8Windows;
			byte[] Buf = null;
			Tag = TElASN1ConstrainedTag.CreateInstance();
			try
			{
				
				Tag.TagId = SB_ASN1_SEQUENCE;
				
				// The version is written as the one-byte INTEGER 0, the only version
				// LoadFromBuffer accepts.
				PKCS8Windows =  (TElASN1SimpleTag)((TElASN1CustomTag)Tag.GetField(Tag.AddField(false)));
				PKCS8Windows.TagId = SB_ASN1_INTEGER;
				PKCS8Windows.Content = GetByteArrayFromByte(0);
				
				
				PKCS8Tag = (TElASN1ConstrainedTag)((TElASN1CustomTag)Tag.GetField(Tag.AddField(true)));
				SaveAlgorithmIdentifier(PKCS8Tag, FPrivateKeyAlgorithm, FPrivateKeyAlgorithmParams, 0, true);
				
				
				PKCS8Windows =  (TElASN1SimpleTag)((TElASN1CustomTag)Tag.GetField(Tag.AddField(false)));
				PKCS8Windows.TagId = SB_ASN1_OCTETSTRING;
				PKCS8Windows.Content = FPrivateKey;
				
				

				// Same measure-then-fill pattern as the encrypted wrapper: if Count is too small
				// nothing is copied, false is returned, and Count receives the required size.
				int SavedSize = 0;
				Tag.SaveToBuffer(ref Buf, ref SavedSize);
				bool Result;
				if (SavedSize > Count)
					Result = false;
				else
				{
					SetLength(ref Buf, SavedSize);
					Tag.SaveToBuffer(ref Buf, ref SavedSize);
					SBMove(Buf, 0, Buffer, StartIndex, SavedSize);
					Result = true;
				}
				ReleaseArray(ref Buf);
				Count = SavedSize;
				return Result;
			}
			finally
			{
				object TagObj = Tag;
				FreeAndNil(ref TagObj);
			}
		}
		
	}
	
}
