/*
 * Holds a KMIP key block (format type, optional compression type, key value, cryptographic
 * algorithm and length, and key wrapping data) and converts it to and from a KMIP node tree. The
 * setters range-check the enumerated integers and take copies of the key value and wrapping data.
 * The block therefore owns its child objects and frees them in Clear, Destroy and the setters.
 * SaveToNode and LoadFromNode both require IsSet to hold, which needs a nonzero format type.
 * LoadFromNode reads the format type before building a structured key value, because a factory
 * chooses the key value's class from that format type.
 */
namespace SBKMIPCommon
{
	using System;

	using SBBaseClasses;
	using SBKMIPConstants;
	using SBKMIPEncodingCommon;

	/// <summary>
	/// Class for KMIP Key Block.
	/// </summary>
	public class TElKMIPKeyBlock : TSBDisposableBase
	{
		/// <summary>
		/// Zero means unset. Clear is the only path that stores 0, since the setter accepts 1 to 21
		/// only.
		/// </summary>
		protected internal int FKeyFormatType;
		/// <summary>
		/// Zero means absent, and SaveToNode then leaves it out. The public property has no setter,
		/// so a value arrives only through LoadFromNode or Assign.
		/// </summary>
		protected internal int FKeyCompressionType;
		/// <summary>
		/// Owned by this block and freed in Clear, Destroy and SetKeyValue. It is filled with a
		/// copy, never with the caller's instance.
		/// </summary>
		protected internal TElKMIPKeyValue FKeyValue;
		protected internal int FCryptographicAlgorithm;
		protected internal int FCryptographicLength;
		/// <summary>
		/// Owned like FKeyValue. Null means no wrapping data child is written.
		/// </summary>
		protected internal TElKMIPKeyWrappingData FKeyWrappingData;

		protected internal void SetKeyFormatType(int Value)
		{
			int FormatType = Value;
			// Accepts 1 through 21. For example, 22 or 0 throws and leaves the previous value
			// untouched.
			if ((FormatType >= 1) && (FormatType <= 21))
			{
				FKeyFormatType = Value;
			}
			else
				throw new EElKMIPError("Unknown Key Format Type");
		}

		protected internal void SetKeyValue(TElKMIPKeyValue Value)
		{
			// The old value is freed first, so after a failure below the field holds either
			// nothing or the newly created instance.
			if (FKeyValue != null)
			{
				object Obj = FKeyValue;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FKeyValue = (TElKMIPKeyValue)Obj;
			}
			if (Value != null)
			{
				TElKMIPKeyValueFactory Factory = new TElKMIPKeyValueFactory();
				try
				{
					// The factory picks a key value class matching Value, and Assign then copies
					// its content, so the caller keeps ownership of Value.
					FKeyValue = Factory.CreateInstance(Value);
					FKeyValue.Assign(Value);
				}
				catch (Exception E)
				{
					// The failure is logged together with the offending key value only when a
					// dumper is installed and its level is not ddlNone. The exception is rethrown
					// in either case.
					if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPCommon", "TElKMIPKeyBlock", "SetKeyValue", E.Message);
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPCommon", "TElKMIPKeyBlock", "SetKeyValue", "Key value with an error:");
						__Global.DumperKMIPKeyValue(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPCommon", "TElKMIPKeyBlock", "SetKeyValue", Value);
					}
					throw;
				}
				finally
				{
					object FactoryObj = Factory;
					// The factory is freed whether or not creation succeeded.
					SBUtils.__Global.FreeAndNil(ref FactoryObj);
				}
			}
		}

		protected internal void SetKeyCompressionType(int Value)
		{
			int CompressionType = Value;
			// Accepts 1 through 4; anything else throws.
			if ((CompressionType >= 1) && (CompressionType <= 4))
			{
				FKeyCompressionType = Value;
			}
			else
				throw new EElKMIPError("Unknown Key Compression Type");
		}

		protected internal void SetCryptographicAlgorithm(int Value)
		{
			int Algorithm = Value;
			// Accepts 1 through 27; anything else throws.
			if ((Algorithm >= 1) && (Algorithm <= 27))
			{
				FCryptographicAlgorithm = Value;
			}
			else
				throw new EElKMIPError("Unknown Cryptographic Algorithm");
		}

		protected internal void SetCryptographicLength(int Value)
		{
			// No range check here. SaveToNode omits any value that is not positive.
			FCryptographicLength = Value;
		}

		protected internal void SetKeyWrappingData(TElKMIPKeyWrappingData Value)
		{
			if (FKeyWrappingData != null)
			{
				object Obj = FKeyWrappingData;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FKeyWrappingData = (TElKMIPKeyWrappingData)Obj;
			}
			if (Value != null)
			{
				// Stores a fresh copy, so the block does not share the caller's wrapping data
				// object.
				FKeyWrappingData = new TElKMIPKeyWrappingData();
				FKeyWrappingData.Assign(Value);
			}
		}

		/// <summary>
		/// Frees both owned children and zeroes every integer. It bypasses the range-checked
		/// setters so that 0 can mark each field as unset.
		/// </summary>
		protected internal void Clear()
		{
			if (FKeyValue != null)
			{
				object Obj = FKeyValue;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FKeyValue = (TElKMIPKeyValue)Obj;
			}
			if (FKeyWrappingData != null)
			{
				object Obj = FKeyWrappingData;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FKeyWrappingData = (TElKMIPKeyWrappingData)Obj;
			}
			FKeyFormatType = 0;
			FKeyCompressionType = 0;
			FCryptographicAlgorithm = 0;
			FCryptographicLength = 0;
		}

		public TElKMIPKeyBlock() :
				base()
		{
			// The fields are nulled before Clear so that it finds nothing to free.
			FKeyValue = null;
			FKeyWrappingData = null;
			Clear();
		}

		public override void Destroy()
		{
			if (FKeyValue != null)
			{
				object Obj = FKeyValue;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FKeyValue = (TElKMIPKeyValue)Obj;
			}
			if (FKeyWrappingData != null)
			{
				object Obj = FKeyWrappingData;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FKeyWrappingData = (TElKMIPKeyWrappingData)Obj;
			}
			base.Destroy();
		}

		public bool IsSet()
		{
			// True when a format type is set and, if a key value exists, that key value reports
			// itself set. A block with a format type but no key value still counts as set.
			bool result = (FKeyFormatType > 0) && ((FKeyValue != null) ? ( FKeyValue != null && FKeyValue.IsSet()) : true);
				return result;
		}

		public void SaveToNode(TElKMIPNode ANode)
		{
			// Refuses to write an incomplete block, so a serialized block always carries a format
			// type.
			if (!(IsSet()))
				throw new EElKMIPError("Invalid Key Block");

			ANode.TagName = SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_BLOCK;
			ANode.TagType = 1;
			// Children are written in a fixed order: format type, compression type, key value,
			// algorithm, length, wrapping data. Optional entries are skipped when zero or null.
			TElKMIPNode KeyFormatType = new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_FORMAT_TYPE, 5, FKeyFormatType, null);
			ANode.AddChildNode(KeyFormatType);
			if (FKeyCompressionType > 0)
			{
				TElKMIPNode KeyCompressionType = new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_COMPRESSION_TYPE, 5, FKeyCompressionType, null);
				ANode.AddChildNode(KeyCompressionType);
			}
			if (FKeyValue != null)
			{
				// A child slot is added first, and the key value's own SaveToNode then fills it
				// through the returned index.
				int KeyValueIndex = ANode.AddChildNode(null);
				FKeyValue.SaveToNode(ANode[KeyValueIndex]);
			}
			if (FCryptographicAlgorithm > 0)
			{
				TElKMIPNode CryptographicAlgorithm = new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CRYPTOGRAPHIC_ALGORITHM, 5, FCryptographicAlgorithm, null);
				ANode.AddChildNode(CryptographicAlgorithm);
			}
			if (FCryptographicLength > 0)
			{
				TElKMIPNode CryptographicLength = new TElKMIPNode(SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CRYPTOGRAPHIC_LENGTH, 2, FCryptographicLength, null);
				ANode.AddChildNode(CryptographicLength);
			}
			if (FKeyWrappingData != null)
			{
				int KeyWrappingDataIndex = ANode.AddChildNode(null);
				FKeyWrappingData.SaveToNode(ANode[KeyWrappingDataIndex]);
			}
		}

		public void LoadFromNode(TElKMIPNode ANode)
		{
			// Any other tag throws Wrong Tag Name without touching the current content.
			if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_BLOCK))
			{
				// Resets the block so that fields absent from the node stay unset instead of
				// keeping earlier values.
				Clear();
				int i;
				int FormatType;
				int CheckedValue;
				int CompressionType;
				int Algorithm;
				// Remembers where a structured key value sits, because its class depends on the
				// format type, which may appear later among the children.
				int KeyValueIndex = -1;
				for (i = 0; i <= ANode.ChildNodesCount-1; i++)
				{
					if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_FORMAT_TYPE))
					{
						FormatType = ANode[i].ValueAsInteger;
						CheckedValue = FormatType;
						if ((CheckedValue >= 1) && (CheckedValue <= 21))
						{
							SetKeyFormatType(FormatType);
						}
						else
							throw new EElKMIPError("Unknown Key Format Type");
					} 
					else if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_COMPRESSION_TYPE))
					{
						CompressionType = ANode[i].ValueAsInteger;
						CheckedValue = CompressionType;
						if ((CheckedValue >= 1) && (CheckedValue <= 4))
						{
							SetKeyCompressionType(CompressionType);
						}
						else
							throw new EElKMIPError("Unknown Key Compression Type");
					}  else if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_VALUE))
					{
						// A key value with tag type 8 is built at once from its bytes as a wrapped
						// key value, without the factory.
						if (ANode[i].TagType == 8)
						{
						FKeyValue = new TElKMIPWrappedKeyValue(ANode[i].ValueAsByteArray);
						}
						else 
							KeyValueIndex = i;
					} 
					else if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CRYPTOGRAPHIC_ALGORITHM))
					{
						Algorithm = ANode[i].ValueAsInteger;
						CheckedValue = Algorithm;
						if ((CheckedValue >= 1) && (CheckedValue <= 27))
						{
							SetCryptographicAlgorithm(Algorithm);
						}
						else
							throw new EElKMIPError("Unknown Cryptographic Algorithm");
					} 
					else if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CRYPTOGRAPHIC_LENGTH))
					{
						SetCryptographicLength(ANode[i].ValueAsInteger);
					}
					else if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_KEY_WRAPPING_DATA))
					{
						// A new wrapping data object is created and filled from this child node.
						FKeyWrappingData = new TElKMIPKeyWrappingData();
						FKeyWrappingData.LoadFromNode(ANode[i]);
					}  
				}
				// If there is a key value index but no format type, the factory step is skipped,
				// and IsSet below then throws because the format type is still 0.
				if ((KeyValueIndex > -1) && (FKeyFormatType > 0))
				{
					TElKMIPKeyValueFactory Factory = new TElKMIPKeyValueFactory();
					try
					{
						// The factory chooses the key value class from the format type and the
						// node, and the new instance then parses that same node.
						FKeyValue = Factory.CreateInstance(FKeyFormatType, ANode[KeyValueIndex]);
						FKeyValue.LoadFromNode(ANode[KeyValueIndex]);
					}
					catch (Exception E)
					{
						if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
						{
							SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPCommon", "TElKMIPKeyBlock", "LoadFromNode", E.Message);
							SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPCommon", "TElKMIPKeyBlock", "LoadFromNode", "Node with an error:");
							SBKMIPEncodingCommon.__Global.DumperKMIPNode(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPCommon", "TElKMIPKeyBlock", "LoadFromNode", ANode);
						}
						throw;
					}
					finally
					{
						object FactoryObj = Factory;
						SBUtils.__Global.FreeAndNil(ref FactoryObj);
					}
				}
				// Rejects a node that had no format type child or whose key value does not report
				// itself set.
				if (!(IsSet()))
					throw new EElKMIPError("Invalid Key Block");
			}
			else
				throw new EElKMIPError("Wrong Tag Name");
		}

		public void Assign(TElKMIPKeyBlock Source)
		{
			// Clear frees the current children first. The scalar fields are then copied as they
			// are, while the key value and wrapping data go through the setters so that this block
			// gets its own copies.
			Clear();
			FKeyFormatType = Source.KeyFormatType;
			FKeyCompressionType = Source.KeyCompressionType;
			FCryptographicAlgorithm = Source.CryptographicAlgorithm;
			FCryptographicLength = Source.CryptographicLength;
			SetKeyValue(Source.KeyValue);
			SetKeyWrappingData(Source.KeyWrappingData);
		}

		public int KeyFormatType
		{
			get { return FKeyFormatType; }
			// Writes go through the range check, so out-of-range values throw.
			set { SetKeyFormatType(value); }
		}

		public int KeyCompressionType
		{
			get { return FKeyCompressionType; }
		}

		public TElKMIPKeyValue KeyValue
		{
			get { return FKeyValue; }
			set { SetKeyValue(value); }
		}

		public int CryptographicAlgorithm
		{
			get { return FCryptographicAlgorithm; }
			set { SetCryptographicAlgorithm(value); }
		}

		public int CryptographicLength
		{
			get { return FCryptographicLength; }
			set { SetCryptographicLength(value); }
		}

		public TElKMIPKeyWrappingData KeyWrappingData
		{
			// Read only. The returned object stays owned by this block and is freed when the block
			// is cleared or destroyed.
			get { return FKeyWrappingData; }
		}
	
	}
}
