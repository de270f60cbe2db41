/*
 * Parses and builds the ASN.1 form of an encrypted PKCS#8 key: a SEQUENCE holding an algorithm
 * identifier sequence and an OCTET STRING of ciphertext. LoadFromBuffer parses bytes into a tag
 * tree, requires exactly one outer SEQUENCE and hands it to LoadFromTag, which fills the three
 * byte-array fields. SaveToTag rebuilds the same tree from those fields and SaveToBuffer
 * serialises it, so the fields are the only state shared between loading and saving.
 * TElPKCS8PrivateKey does the actual encrypting and decrypting and reads and writes these fields
 * directly.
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
	/// Encrypted PKCS#8 private key info.
	/// </summary>
	public class TElPKCS8EncryptedPrivateKeyInfo : TSBDisposableBase
	{
		
		/// <summary>
		/// Algorithm OID bytes and their parameters, as split out by ProcessAlgorithmIdentifier on
		/// load and handed to SaveAlgorithmIdentifier on save.
		/// </summary>
		protected internal byte[] FEncryptionAlgorithm;
		protected internal byte[] FEncryptionAlgorithmParams;
		/// <summary>
		/// Ciphertext of an encoded private key info, taken from the OCTET STRING content on load.
		/// </summary>
		protected internal byte[] FEncryptedData;
		
		public override void Destroy()
		{
			ReleaseArrays(ref FEncryptionAlgorithm, ref FEncryptionAlgorithmParams, ref FEncryptedData);
			base.Destroy();
		}
		
		
		/// <summary>
		/// Loads <b>TElPKCS8EncryptedPrivateKeyInfo</b> from memory buffer.
		/// </summary>
		/// <param name="Buffer">Buffer to read from.</param>
		/// <param name="StartIndex">Index to start reading from.</param>
		/// <param name="Count">Number of bytes to read.</param>
		/// <returns> Returns 0 on success or error number otherwise. </returns>
		public int LoadFromBuffer(byte[] Buffer, int StartIndex, int Count)
		{
			
			TElASN1ConstrainedTag Tag = TElASN1ConstrainedTag.CreateInstance();
			try
			{
				// Bytes that don't parse as ASN.1 give INVALID_ASN_SEQUENCE; every structural
				// mismatch after this point gives INVALID_FORMAT instead.
				if (!Tag.LoadFromBuffer(Buffer, StartIndex, Count))
					return SB_PKCS8_ERROR_INVALID_ASN_SEQUENCE;
				
				// The input must hold exactly one top-level element, so a second element after the
				// sequence is rejected.
				if (Tag.Count != 1)
					return SB_PKCS8_ERROR_INVALID_FORMAT;
				
				
				if ((!Tag.GetField(0).IsConstrained) || (Tag.GetField(0).TagId != SB_ASN1_SEQUENCE))
					return SB_PKCS8_ERROR_INVALID_FORMAT;
				TElASN1ConstrainedTag ConstrTag =  (TElASN1ConstrainedTag)((TElASN1CustomTag)Tag.GetField(0));
				return LoadFromTag(ConstrTag);
			}
			finally
			{
				// Frees the parse tree on every exit path, including the early error returns.
				object TagObj = Tag;
				FreeAndNil(ref TagObj);
			}
		}
		
		
		
		
		/// <summary>
		/// Saves <b>TElPKCS8EncryptedPrivateKeyInfo</b> into memory buffer.
		/// </summary>
		/// <param name="Buffer">Buffer to write to.</param>
		/// <param name="StartIndex">Index to start writing from.</param>
		/// <param name="Count">Size of the buffer; receives the required or written number of bytes.</param>
		/// <returns> Returns true if successful or False otherwise. </returns>
		public bool SaveToBuffer(byte[] Buffer, int StartIndex, ref int Count)
		{
			TElASN1ConstrainedTag Tag = null;
			byte[] Buf = null;
			Tag = TElASN1ConstrainedTag.CreateInstance();
			try
			{
				SaveToTag(Tag);
				int SavedSize = 0;
				// The first pass starts with no buffer and a zero size and only obtains the
				// encoded length in SavedSize.
				Tag.SaveToBuffer(ref Buf, ref SavedSize);
				
				bool Result;
				// If the caller's Count is too small, nothing is copied, but Count still receives
				// the required size so the caller can allocate and retry; e.g. Count 100 with a
				// 120-byte encoding returns false and sets Count to 120.
				if (SavedSize > Count)
					Result = false;
				else
				{
					// The second pass encodes into a buffer of exactly the measured size before
					// copying it out at StartIndex.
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
		
		
		
		/// <summary>
		/// Loads <b>TElPKCS8EncryptedPrivateKeyInfo</b> from ASN1 tag.
		/// </summary>
		/// <param name="Tag">Tag to load from.</param>
		/// <returns> Returns 0 on success or error number otherwise. </returns>
		public int LoadFromTag(TElASN1ConstrainedTag Tag)
		{
			// Starts as INVALID_FORMAT so each structural check below can return it directly.
			var result = SB_PKCS8_ERROR_INVALID_FORMAT;
			
			// Requires exactly two children: a constructed algorithm identifier followed by a
			// primitive OCTET STRING.
			if ((Tag.Count != 2) || (!Tag.GetField(0).IsConstrained) || Tag.GetField(1).IsConstrained)
				return result;
			if ((Tag.GetField(0).TagId != SB_ASN1_SEQUENCE) || (Tag.GetField(1).TagId != SB_ASN1_OCTETSTRING))
				return result;
			
			// An error from parsing the algorithm identifier is returned unchanged, and
			// FEncryptedData is then left as it was.
			result = ProcessAlgorithmIdentifier(Tag.GetField(0), ref FEncryptionAlgorithm, ref FEncryptionAlgorithmParams, false);
			if (result != 0)
				return result;
			
			FEncryptedData = ((TElASN1CustomTag)Tag.GetField(1)).Content;
			result = 0;
			return result;
		}
		
		
		/// <summary>
		/// Saves <b>TElPKCS8EncryptedPrivateKeyInfo</b> into ASN1 tag.
		/// </summary>
		/// <param name="Tag">ASN1 tag to save to.</param>
		/// <returns> Always returns true. </returns>
		public bool SaveToTag(TElASN1ConstrainedTag Tag)
		{
			// Builds the mirror of what LoadFromTag accepts, so a save followed by a load gives
			// back the same three fields.
			Tag.TagId = SB_ASN1_SEQUENCE;
			var VerTag = (TElASN1ConstrainedTag)Tag.GetField(Tag.AddField(true));
			SaveAlgorithmIdentifier(VerTag, FEncryptionAlgorithm, FEncryptionAlgorithmParams, 0, true);
			var VerTag2 =  (TElASN1SimpleTag)Tag.GetField(Tag.AddField(false));
			VerTag2.TagId = SB_ASN1_OCTETSTRING;
			VerTag2.Content = FEncryptedData;
			
			var result = true;
			return result;
		}
		
	}
}
