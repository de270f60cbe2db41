/*
 * Wraps a strong-encryption extension object and exposes its algorithm ID, key length and flag
 * bits as properties. Setting the algorithm also overwrites the key length with a default tied to
 * that ID, so an explicit KeyLength must be set afterwards to stick. The password and certificate
 * flags can only be written, and the OAEP and 3DES flags can only be read. The instance creates
 * the extension in its constructor and frees it in Destroy. Assign pulls values from another
 * instance's extension.
 */
using System;
using SBArcConsts;
using SBArray;
using SBArrayList;
using SBBaseClasses;
using SBConstants;
using SBDataCoding;
using SBDataCodingCommon;
using SBDateTime;
using SBEncoding;
using SBLog;
using SBMath;
using SBMemoryStream;
using SBMessages;
using SBStreams;
using SBStrUtils;
using SBStringList;
using SBStrings;
using SBStringUtils;
using SBTypes;
using SBUnicode;
using SBUtils;
using SBVariantUtils;
using SBCodePage;
using SBConfigParser;
using SBEncoders;
using SBLists;
using SBZIPUtils;
using SBZip;
using SBZipEntities;
namespace SBArcZip
{
	public class TElZipStrongEncryptionInfo : TSBDisposableBase
	{
		protected internal TElZipEntityStrongEncryptionExtension FStrongEncryptionExtension;
		protected internal uint GetEncryptionAlgorithm()
		{
			uint Result = FStrongEncryptionExtension.AlgorithmID;
			return Result;
		}
		
		/// <summary>
		/// Derives the key length from the ID: 0x6601, 0x6602 and 0x6702 give 64; 0x6603 and 0x660F
		/// give 192; 0x6610 gives 256; any other value gives 128.
		/// </summary>
		protected internal void SetEncryptionAlgorithm(uint Value)
		{
			FStrongEncryptionExtension.AlgorithmID = Value;
			if ((Value == (uint)0x6601) || (Value == (uint)0x6602) || (Value == (uint)0x6702))
				FStrongEncryptionExtension.KeyLength = 64;
			else if ((Value == (uint)0x6603) || (Value == (uint)0x660F))
				FStrongEncryptionExtension.KeyLength = 192;
			else if (Value == (uint)0x6610)
				FStrongEncryptionExtension.KeyLength = 256;
			else
				FStrongEncryptionExtension.KeyLength = 128;
		}
		
		protected internal uint GetKeyLength()
		{
			uint Result = FStrongEncryptionExtension.KeyLength;
			return Result;
		}
		
		/// <summary>
		/// Writes the value with no range check and no link to the current algorithm.
		/// </summary>
		protected internal void SetKeyLength(uint Value)
		{
			FStrongEncryptionExtension.KeyLength = Value;
		}
		
		/// <summary>
		/// Sets or clears only bit 0x1; the clear mask (uint)-0x2 equals 0xFFFFFFFE, so every other
		/// flag is kept.
		/// </summary>
		protected internal void SetUsePassword(bool Value)
		{
			if (Value)
				FStrongEncryptionExtension.Flags |= (uint)(0x00000001);
			else
				FStrongEncryptionExtension.Flags &= unchecked((uint)-0x00000002);
		}
		
		/// <summary>
		/// Sets or clears only bit 0x2; (uint)-0x3 equals 0xFFFFFFFD, so the other flags are kept.
		/// </summary>
		protected internal void SetUseCertificates(bool Value)
		{
			if (Value)
				FStrongEncryptionExtension.Flags |= (uint)(0x00000002);
			else
				FStrongEncryptionExtension.Flags &= unchecked((uint)-0x00000003);
		}
		
		/// <summary>
		/// The test is inverted: the result is true when bit 0x100 is clear. Flags 0x001 give true,
		/// and 0x101 give false.
		/// </summary>
		protected internal bool GetUseOAEP()
		{
			bool Result = ((FStrongEncryptionExtension.Flags & (uint)(0x00000100)) == (uint)(0x00000000));
			return Result;
		}
		
		/// <summary>
		/// True when bit 0x4000 is set; Flags 0x4001 give true, and 0x0001 give false.
		/// </summary>
		protected internal bool GetUse3DES()
		{
			bool Result = !(((FStrongEncryptionExtension.Flags &
			  (uint)(0x00004000)) == (uint)(0x00000000)));
			return Result;
		}
		
		public TElZipStrongEncryptionInfo()
		{
			FStrongEncryptionExtension = new TElZipEntityStrongEncryptionExtension();
		}
		
		/// <summary>
		/// After this the extension field is null, so any later property access throws.
		/// </summary>
		public override void Destroy()
		{
			object extensionObject = FStrongEncryptionExtension;
			__Global.FreeAndNil(ref extensionObject);
			FStrongEncryptionExtension = (TElZipEntityStrongEncryptionExtension)(extensionObject);
			base.Destroy();
		}
		
		/// <summary>
		/// Delegates to the extension's own Assign and keeps this instance's extension object; a
		/// null Source throws NullReferenceException.
		/// </summary>
		public void Assign(TElZipStrongEncryptionInfo Source)
		{
			FStrongEncryptionExtension.Assign(Source.FStrongEncryptionExtension);
		}
		
		public uint EncryptionAlgorithm
		{
			get { return GetEncryptionAlgorithm(); }
			set { SetEncryptionAlgorithm(value); }
		}
		
		public uint KeyLength
		{
			get { return GetKeyLength(); }
			set { SetKeyLength(value); }
		}
		
		public bool UsePassword
		{
			set { SetUsePassword(value); }
		}
		
		public bool UseCertificates
		{
			set { SetUseCertificates(value); }
		}
		
		public bool UseOAEP
		{
			get { return GetUseOAEP(); }
		}
		
		public bool Use3DES
		{
			get { return GetUse3DES(); }
		}
	}
}
