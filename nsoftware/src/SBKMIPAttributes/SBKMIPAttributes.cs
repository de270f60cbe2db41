using System;
using System.Linq;

using SBConstants;
using SBBaseClasses;
using SBUtils;
using SBStrUtils;
using SBX509;
using SBX509Ext; 
using SBCustomCertStorage;
using SBCRLCommon;
using SBKMIPCommon;
using SBKMIPTypes;
using SBKMIPConstants;
using SBASN1;
using SBASN1Tree;
using SBRDN; 
using SBAttributes;
using SBKMIPEncodingCommon;

namespace SBKMIPAttributes
{
#region TElKMIPAttribute

public abstract class TElKMIPAttribute : TSBDisposableBase
{
	protected internal string FName;

	protected internal int FIndex;

	protected internal bool FReadOnly;
	protected internal bool FMultiple;

	/// <summary>
	/// Loads the KMIP attribute's contents from a node.
	/// </summary>
	/// <param name="ANode">The node to load from.</param>
	/// <returns></returns>
	/// <exception cref="ElKMIPError">
	/// A KMIP-related error.
	/// </exception>
	public abstract void LoadFromNode(TElKMIPNode ANode);

	/// <summary>
	/// Sets the Attribute's index.
	/// </summary>
	/// <param name="Value">The new index value.</param>
	/// <returns></returns>
	/// <seealso cref="KMIPAttributes.TElKMIPAttribute.Index">Index Property</seealso>
	protected internal void SetIndex(System.Int32 Value)
	{
		// Only attributes that allow several instances keep a non-zero index; for any other
		// attribute every value collapses to 0, so the index is never written by SaveToNode.
		if (FMultiple)
			FIndex = Value;
		else
			FIndex = 0;

	}

	/// <summary>
	/// Loads a common part of the attribute structure from a node.
	/// </summary>
	/// <param name="ANode">The node to load from.</param>
	/// <returns></returns>
	/// <exception cref="ElKMIPError">
	/// A KMIP-related error.
	/// </exception>
	protected internal System.Int32 LoadFromBaseNode(TElKMIPNode ANode)
	{
		System.Int32 i;
		string attName;
		System.Int32 result;

		System.Int32 valueIndex;

		// -1 is the "no value child" result; every caller treats a negative return as an invalid
		// attribute and throws.
		result = -1;

		// Starts empty so that a node with no name child fails the name check below.
		attName = "";
		// All children are scanned with no early exit. If several value children appear, the last
		// one wins, and the same holds for name and index children.
		for (i = 0; i < ANode.ChildNodesCount; i++)
		{
			if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_NAME))
			{
				attName = ANode[i].ValueAsString;
			}

			// The name test stands apart from this chain on purpose. A child can only match one
			// tag, and the index and value tests below are alternatives to each other.
			if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_INDEX))
			{
				// The index is stored as read, without going through SetIndex, so a loaded
				// non-multiple attribute can hold a non-zero index. It is set before the name
				// check, so it persists even if the method then throws.
				FIndex = ANode[i].ValueAsInteger;
			}
			else
			if (SBUtils.__Global.CompareContent(ANode[i].TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE))
			{
				valueIndex = i;
				result = valueIndex ;
			}
		}

		// The node must carry exactly this attribute's name. This stops, for example, a "State"
		// node from being loaded into an "Object Type" attribute. The name comparison runs only
		// after the whole scan.
		if (SBStrUtils.__Global.StringIsEmpty(attName) || !SBStrUtils.__Global.StringEquals(attName, FName))
		{
			throw new EElKMIPError("Invalid Attribute");
		}

		return result;


	}

	/// <summary>
	/// Clears the attribute. Internal use only..
	/// </summary>
	/// <returns></returns>
	protected internal virtual void Clear()
	{
		// Only the index is reset here; the name is fixed by each constructor and survives Clear.
		FIndex = 0;

	}
	public TElKMIPAttribute() : base()
	{

		FName = "";
		FIndex = 0;
		FReadOnly = false;
		FMultiple = false;
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	/// <summary>
	/// Returns True if the attribute is set. Read-only.
	/// </summary>
	/// <returns>
	/// True if the attribute is set. Read-only.
	/// </returns>
	public virtual bool IsSet()
	{
		bool result;
		// The base rule is that an attribute counts as set once it has a non-empty name.
		// Subclasses add their own value conditions on top, except the date-time class, which
		// replaces this rule with its own flag.
		result = FName != "";
		return result;
	}
	/// <summary>
	/// Saves the KMIP attribute's contents to a node.
	/// </summary>
	/// <param name="ANode">The node to store the contents.</param>
	/// <param name="SaveIndex"><c>True</c>, if need to save attribute's index; <c>false</c> otherwise. Defaults to <c>true</c>.</param>
	/// <returns></returns>
	/// <exception cref="ElKMIPError">
	/// A KMIP-related error.
	/// </exception>
	public virtual void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
	{
		// The node is overwritten as an attribute structure. The name child is always added first,
		// then an optional index, and subclasses append the value child after calling this.
		ANode.TagName = (byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE;

		ANode.TagType = 0x01;

		ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_NAME, 0x07, FName));

		// An index of 0 is never written, so the first instance of a multiple attribute goes out
		// without an index child. Passing SaveIndex = false suppresses it even for later
		// instances.
		if ((FIndex > 0) && SaveIndex)
		{
			ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_INDEX, 0x02, FIndex, (byte[])null));
		}
	}

	/// <summary>
	/// Copies the data of Source to this instance of the attribute.
	/// </summary>
	/// <param name="Source">The attribute to copy data from.</param>
	/// <returns></returns>
	public virtual void Assign(TElKMIPAttribute Source)
	{
		// Only the index and name are copied here; each subclass copies its own value after its
		// type check.
		FIndex = Source.Index;
		FName = Source.Name;
	}

	/// <summary>
	/// Returns true if the specified object is supported for the attribute. Read-only.
	/// </summary>
	/// <param name="ObjectType">Object type to return the value for. The value should be one of the OBJECT_TYPE_* constants.</param>
	/// <returns>
	/// True if the specified object is supported for the attribute. Read-only.
	/// </returns>
	public virtual bool IsSupportedObject(System.Int32 ObjectType)
	{
		bool result;
		// By default an attribute applies to every object type; subclasses narrow this list.
		result = true;
		return result;
	}


    /// <summary>
    /// Name of the attribute, read-only.
    /// </summary>
	public string Name
	{
		get
		{
			return FName;
		}
	}


	/// <summary>
	/// Index of the attribute.
	/// </summary>
	/// <remarks>
	/// The property is available only if Multiple property is set to <c>true</c>.</remarks>
	public int Index
	{
		get
		{
			return FIndex;
		}

		set
		{
			SetIndex(value);
		 }
	}


	/// <summary>
	/// Returns true if the attribute is read-only. Read-only.
	/// </summary>
	/// <returns>
	/// True if the attribute is read-only. Read-only.
	/// </returns>
	public bool ReadOnly
	{
		get
		{
			return FReadOnly;
		}
	}


	/// <summary>
	/// Returns true if a group of multiple attributes of the same series is possible. Read-only.
	/// </summary>
	/// <returns>
	/// True if a group of multiple attributes of the same series is possible. Read-only.
	/// </returns>
	public bool Multiple
	{
		get
		{
			return FMultiple;
		}
	}

}   // class TElKMIPAttribute

#endregion

#region TElKMIPCryptographicParametersAttribute

/// <summary>
/// Defines a complete set of cryptographic parameters for multiple purposes.
/// </summary>
public class TElKMIPCryptographicParametersAttribute : TElKMIPAttribute
{

	/// <summary>
	/// This object is created in the constructor and freed in Destroy; this attribute owns it.
	/// </summary>
	protected internal TElKMIPCryptographicParameters FCryptographicParameters;

	/// <summary>
	/// Gets the block cipher mode.
	/// </summary>
	/// <returns>
	/// An integer value denoting the mode.
	/// </returns>
	protected internal System.Int32 GetBlockCipherMode()
	{
		System.Int32 result;

		result = FCryptographicParameters.BlockCipherMode;

		return result;
	}

	/// <summary>
	/// Gets the padding method.
	/// </summary>
	/// <returns>
	/// An integer value denoting the method.
	/// </returns>
	protected internal System.Int32 GetPaddingMethod()
	{
		System.Int32 result;

		result = FCryptographicParameters.PaddingMethod;

		return result;
	}

	/// <summary>
	/// Gets the hashing algorithm.
	/// </summary>
	/// <returns>
	/// An integer value denoting the algorithm. One if the SB_KMIP_HASHING_ALGORITHM_* constants.
	/// </returns>
	protected internal System.Int32 GetHashingAlgorithm()
	{
		System.Int32 result;

		result = FCryptographicParameters.HashingAlgorithm;

		return result;
	}

	/// <summary>
	/// Gets the key role type.
	/// </summary>
	/// <returns>
	/// An integer value denoting the type.
	/// </returns>
	protected internal System.Int32 GetKeyRoleType()
	{
		System.Int32 result;

		result = FCryptographicParameters.KeyRoleType;

		return result;
	}

	/// <summary>
	/// Gets the digital signature algorithm.
	/// </summary>
	/// <returns>
	/// An integer value denoting the algorithm. One of the SB_KMIP_DIGITAL_SIGNATURE_ALGORITHM_* constants.
	/// </returns>
	protected internal System.Int32 GetDigitalSignatureAlgorithm()
	{
		System.Int32 result;

		result = FCryptographicParameters.DigitalSignatureAlgorithm;

		return result;
	}

	/// <summary>
	/// Gets the cryptographic algorithm.
	/// </summary>
	/// <returns>
	/// The appropriate cryptographic algorithm.
	/// </returns>
	protected internal System.Int32 GetCryptographicAlgorithm()
	{
		System.Int32 result;

		result = FCryptographicParameters.CryptographicAlgorithm;

		return result;
	}

	/// <summary>
	/// Gets a flag indicating whether a random IV needs to be generated
	/// </summary>
	/// <returns>
	/// True if a random IV needs to be generated.
	/// </returns>
	/// <seealso cref="KMIPAttributes.TElKMIPCryptographicParametersAttribute.RandomIV">RandomIV Property</seealso>
	protected internal bool GetRandomIV()
	{
		bool result;

		result = FCryptographicParameters.RandomIV;

		return result;
	}

	/// <summary>
	/// Gets the IV length.
	/// </summary>
	/// <returns>
	/// An integer value denoting the length.
	/// </returns>
	protected internal System.Int32 GetIVLength()
	{
		System.Int32 result;

		result = FCryptographicParameters.IVLength;
		return result;
	}

	/// <summary>
	/// Gets the tag length.
	/// </summary>
	/// <returns>
	/// An integer value denoting the length.
	/// </returns>
	protected internal System.Int32 GetTagLength()
	{
		System.Int32 result;

		result = FCryptographicParameters.TagLength;

		return result;
	}

	/// <summary>
	/// Gets the fixed field length.
	/// </summary>
	/// <returns>
	/// An integer value denoting the length.
	/// </returns>
	protected internal System.Int32 GetFixedFieldLength()
	{
		System.Int32 result;

		result = FCryptographicParameters.FixedFieldLength;

		return result;
	}

	/// <summary>
	/// Gets the invocation field length.
	/// </summary>
	/// <returns>
	/// An integer value denoting the length.
	/// </returns>
	protected internal System.Int32 GetInvocationFieldLength()
	{
		System.Int32 result;

		result = FCryptographicParameters.InvocationFieldLength;
		return result;
	}

	/// <summary>
	/// Gets the counter length.
	/// </summary>
	/// <returns>
	/// An integer value denoting the length.
	/// </returns>
	protected internal System.Int32 GetCounterLength()
	{
		System.Int32 result;

		result = FCryptographicParameters.CounterLength;

		return result;
	}

	/// <summary>
	/// Gets the initial counter value.
	/// </summary>
	/// <returns>
	/// An integer value denoting the value.
	/// </returns>
	protected internal System.Int32 GetInitialCounterValue()
	{
		System.Int32 result;

		result = FCryptographicParameters.InitialCounterValue;

		return result;
	}

	/// <summary>
	/// Sets the hashing algorithm.
	/// </summary>
	/// <param name="Value">An integer value denoting the algorithm.</param>
	protected internal void SetHashingAlgorithm(System.Int32 Value)
	{
		FCryptographicParameters.HashingAlgorithm = Value;
	}

	/// <summary>
	/// Sets the cryptographic algorithm.
	/// </summary>
	/// <param name="Value">The appropriate cryptographic algorithm.</param>
	protected internal void SetCryptographicAlgorithm(System.Int32 Value)
	{
		FCryptographicParameters.CryptographicAlgorithm = Value;
	}

	protected internal override void Clear()
	{
		base.Clear();
		FCryptographicParameters.Clear();
	}

	/// <summary>
	/// This is a multiple attribute, so several parameter sets can coexist, distinguished by index.
	/// </summary>
	public TElKMIPCryptographicParametersAttribute()	: base()
	{
		FCryptographicParameters = new TElKMIPCryptographicParameters();
		FName = "Cryptographic Parameters";

		FMultiple = true;
	} // TElKMIPCryptographicParametersAttribute.Create

	public override void Destroy()
	{
		// FreeAndNil takes an object reference, so the field goes through a local variable and the
		// nulled result is written back.
		object o = FCryptographicParameters;
		SBUtils.__Global.FreeAndNil( ref o ); 
		 FCryptographicParameters = (TElKMIPCryptographicParameters)o;
		base.Destroy();
	} // TElKMIPCryptographicParametersAttribute.Destroy

	public override bool IsSet()
	{
		bool result;
		// Both conditions must hold: the name must be present and the parameter structure must
		// report at least one field set.
		result = base.IsSet() && (FCryptographicParameters.IsSet());
		return result;
	} // TElKMIPCryptographicParametersAttribute.IsSet

	public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
	{
		// Checking before the base call means nothing is appended to ANode when the attribute is
		// empty.
		if (!IsSet())
			throw new EElKMIPError("Invalid Attribute");

		base.SaveToNode(ANode, SaveIndex);

		// AddChildNode(null) returns the new child's position. The parameters are then written
		// into that empty child, which becomes the value node after the name and index.
		FCryptographicParameters.SaveToNode(ANode[ANode.AddChildNode(null)], true);
	}

	public override void LoadFromNode(TElKMIPNode ANode)
	{
		if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
		{
			// Clear runs before loading so that fields absent from the node do not keep values
			// from an earlier load.
			Clear();

			System.Int32 ind = LoadFromBaseNode(ANode);
			if (ind >= 0)
				FCryptographicParameters.LoadFromNode(ANode[ind], true);
			else
				throw new EElKMIPError("Invalid Attribute");

			if (!(IsSet()))
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
		else
		{
			throw new EElKMIPError("Wrong Tag Name");
		}

	}

	public override bool IsSupportedObject(int ObjectType)
	{
		bool result;
		// Applies only to object types 1–5 and 9; the same list is used by the algorithm and
		// length attributes.
		result = ObjectType == 1
				|| ObjectType == 2
				|| ObjectType == 3
				|| ObjectType == 4
				|| ObjectType == 5
				|| ObjectType == 9;
		return result;
	} // TElKMIPCryptographicParametersAttribute.IsSupportedObject

	public override void Assign(TElKMIPAttribute Source)
	{
		// The type check comes before base.Assign, so a mismatched source throws without changing
		// the name or index.
		if (!(Source is TElKMIPCryptographicParametersAttribute))
			throw new EElKMIPError("Invalid type cast");

		base.Assign(Source);

		FCryptographicParameters.Assign((Source as TElKMIPCryptographicParametersAttribute).FCryptographicParameters);
	} // TElKMIPCryptographicParametersAttribute.Assign

	/// <summary>
	/// Identifier denoting such as CBC.
	/// </summary>
	/// <seealso cref="KMIPConstants.KMIP_CONSTS.SB_KMIP_BLOCK_CIPHER_MODE_CBC">SB_KMIP_BLOCK_CIPHER_MODE_CBC Constant</seealso>
	public System.Int32 BlockCipherMode
	{
		get
		{
			return GetBlockCipherMode();
		}
	}

	/// <summary>
	/// Padding method to be used with block ciphers.
	/// </summary>
	/// <seealso cref="KMIPConstants.KMIP_CONSTS.SB_KMIP_PADDING_METHOD_PKCS5">SB_KMIP_PADDING_METHOD_PKCS5 Constant</seealso>
	public System.Int32 PaddingMethod
	{
		get
		{
			return GetPaddingMethod();
		}
	}

	/// <summary>
	/// Hashing algorithm to be used with such functions as RSASSA-PSS.
	/// </summary>
	public System.Int32  HashingAlgorithm
	{
		get
		{
			return GetHashingAlgorithm();
		}

		set
		{
			SetHashingAlgorithm(value);
		}
	}

	/// <summary>
	/// key role (identifies the operations it can be used for).
	/// </summary>
	/// <seealso cref="KMIPConstants.KMIP_CONSTS.KMIP_KEY_ROLE_TYPE_BDK">KMIP_KEY_ROLE_TYPE_BDK Constant</seealso>
	public System.Int32 KeyRoleType
	{
		get
		{
			return GetKeyRoleType();
		}
	}

	/// <summary>
	/// Algorithm to be used for signing/verifying data, such as RSASSA-PKCS15.
	/// </summary>
	public System.Int32 DigitalSignatureAlgorithm
	{
		get
		{
			return GetDigitalSignatureAlgorithm();
		}
	}

	/// <summary>
	/// An algorithm to be used while encrypting/decrypting the data.
	/// </summary>
	public System.Int32  CryptographicAlgorithm
	{
		get
		{
			return GetCryptographicAlgorithm();
		}

		set
		{
			SetCryptographicAlgorithm(value);
		}
	}

	/// <summary>
	/// Determines whether a random IV needs to be generated for each encryption or reuse of a known IV.
	/// </summary>
	public bool RandomIV
	{
		get
		{
			return GetRandomIV();
		}
	}

	/// <summary>
	/// IV length.
	/// </summary>
	public System.Int32 IVLength
	{
		get
		{
			return GetIVLength();
		}
	}

	/// <summary>
	/// specifies the desired authentication tag length what for GCM need to be set to the tag length
	/// </summary>
	public System.Int32 TagLength
	{
		get
		{
			return GetTagLength();
		}
	}

	/// <summary>
	/// specifies the length (in bytes) of the Fixed Field portion of the IV.
	/// </summary>
	public System.Int32 FixedFieldLength
	{
		get
		{
			return GetFixedFieldLength();
		}
	}

	/// <summary>
	/// Specifies the length (in bytes) of the Invocation Field of the IV.
	/// </summary>
	public System.Int32 InvocationFieldLength
	{
		get
		{
			return GetInvocationFieldLength();
		}
	}

	/// <summary>
	/// Specifies the length (in bytes) of the Counter part of the IV.
	/// </summary>
	public System.Int32 CounterLength
	{
		get
		{
			return GetCounterLength();
		}
	}

	/// <summary>
	/// Specifies the initial value from which the incrementing part of the IV SHALL be incremented.
	/// </summary>
	public System.Int32 InitialCounterValue
	{
		get
		{
			return GetInitialCounterValue();
		}
	}

}   // class TElKMIPCryptographicParametersAttribute

#endregion

#region TElKMIPObjectTypeAttribute

/// <summary>
/// "Object Type" attribute.
/// </summary>
public class TElKMIPObjectTypeAttribute : TElKMIPIntegerAttribute
{
	protected internal override void SetValue(System.Int32 Value)
	{
		// Accepted object types are 1 to 9 inclusive; 0 and negative values are rejected, and so
		// cannot reach the FValue > 0 test in IsSet.
		if ((Value >= 1) && (Value <= 9))
		{
			FValue = Value;
		}
		else
		{
			throw new EElKMIPError("Unknown Object Type");
		}
	}

	public TElKMIPObjectTypeAttribute() : base()
	{
		// Clear runs before the name is assigned; it only zeroes the index and value, so the order
		// does not matter for FName.
		Clear();
		FName = "Object Type";

		// FReadOnly is only a flag reported through ReadOnly; SetValue itself does not check it.
		FReadOnly = true;
	}

	public TElKMIPObjectTypeAttribute(int Value) : this()
	{

		SetValue(Value);
	}

	public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
	{
		if (!IsSet())
			throw new EElKMIPError("Invalid Attribute");

		base.SaveToNode(ANode, SaveIndex);

		// The value is written with the object-type tag attached, so the reader knows which
		// enumeration the integer belongs to.
		ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE, 0x05, FValue, (byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_OBJECT_TYPE));
	} // TElKMIPObjectTypeAttribute.SaveToNode

	public override void LoadFromNode(TElKMIPNode ANode)
	{
		if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
		{
			Clear();

			System.Int32 ind = LoadFromBaseNode(ANode);
			if (ind >= 0)
			{
				int value = ANode[ind].ValueAsInteger;
				// This repeats the range test in SetValue, so an out-of-range value gives the same
				// "Unknown Object Type" error either way.
				if ((value >= 1) && (value <= 9))
				{
					SetValue(value);
				}
				else
				{
					throw new EElKMIPError("Unknown Object Type");
				}
			}
			else
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			// Only the name is rechecked here, because a value that passed the range test is
			// already positive.
			if (!(base.IsSet()))
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
		else
		{
			throw new EElKMIPError("Wrong Tag Name");
		}
	} // TElKMIPObjectTypeAttribute.LoadFromNode
}	// class TElKMIPObjectTypeAttribute

#endregion

#region TElKMIPIntegerAttribute

public abstract class TElKMIPIntegerAttribute : TElKMIPAttribute
{
	/// <summary>
	/// Zero means "not set" for every integer attribute; see IsSet.
	/// </summary>
	protected internal System.Int32 FValue;

	/// <summary>
	/// Sets the integer attribute's value.
	/// </summary>
	/// <param name="Value">The value to check.</param>
	/// <returns></returns>
	/// <exception cref="ElKMIPError">
	/// A KMIP-related error.
	/// </exception>
	/// <seealso cref="KMIPAttributes.TElKMIPIntegerAttribute.Value">Value Property</seealso>
	protected internal abstract void SetValue(System.Int32 Value);

	protected internal override void Clear()
	{
		base.Clear();
		FValue = 0;
	}

	public override bool IsSet()
	{
		bool result;
		// Any value of 0 or below counts as unset, so SaveToNode refuses it and LoadFromNode
		// throws after reading it.
		result = base.IsSet() && (FValue > 0);
		return result;
	}
	/// <summary>
	/// Copies the data of Source to this instance of the attribute.
	/// </summary>
	/// <param name="Source">The attribute to copy data from.</param>
	/// <returns></returns>
	public override void Assign(TElKMIPAttribute Source)
	{
		// Any integer attribute is accepted as a source, even one of a different subclass, and its
		// value is copied directly without the target's range check.
		if (!(Source is TElKMIPIntegerAttribute))
			throw new EElKMIPError("Invalid type cast");

		base.Assign(Source);
		FValue = (Source as TElKMIPIntegerAttribute).Value;
	}


    public System.Int32  Value
    {
		get
		{
			return FValue;
		}

		set
		{
			SetValue(value);
		}
    }



    public TElKMIPIntegerAttribute() : base()
	{
	}


}	// class TElKMIPIntegerAttribute

#endregion

#region TElKMIPCommonAttribute

/// <summary>
/// Common String Attribute structure.
/// </summary>
public class TElKMIPCommonAttribute : TElKMIPAttribute
{
	protected internal string FValue;

	protected internal override void Clear()
	{
		base.Clear();
		FValue = "";
	}

	/// <summary>
	/// The name comes from the caller, so one class serves any text attribute. Its value may be
	/// empty.
	/// </summary>
	public TElKMIPCommonAttribute(string Name, string Value = "") : base()
	{
		FValue = Value;
		FName = Name;
		// Always multiple, so the index given by SetIndex is kept.
		FMultiple = true;
	}

	public override bool IsSet()
	{
		bool result;
		// Only the name matters, so an empty string value still counts as set and is saved as an
		// empty value child.
		result = base.IsSet();
		return result;
	}

	public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
	{
		if (!IsSet())
			throw new EElKMIPError("Invalid Attribute");

		base.SaveToNode(ANode, SaveIndex);

		ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE, 0x07, FValue));
	}

	public override void LoadFromNode(TElKMIPNode ANode)
	{
		if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
		{
			Clear();
			System.Int32 ind = LoadFromBaseNode(ANode);
			if (ind >= 0)
				FValue = ANode[ind].ValueAsString;
			else
				throw new EElKMIPError("Invalid Attribute");

			if (!(IsSet()))
				throw new EElKMIPError("Invalid Attribute");
		}
		else
			throw new EElKMIPError("Wrong Tag Name");
	}

	public override void Assign(TElKMIPAttribute Source)
	{
		if (!(Source is TElKMIPCommonAttribute))
			throw new EElKMIPError("Invalid type cast");

		base.Assign(Source);
		// base.Assign has already copied the name. It is set again here from the same source.
		FName = (Source as TElKMIPCommonAttribute).Name;
		FValue = (Source as TElKMIPCommonAttribute).Value;
	}

    /// <summary>
    /// Attribute name
    /// </summary>
	public string Name
    {
		get
		{
			return FName;
		}
    }

    public string Value
    {
		get
		{
			return FValue;
		}

		set
		{
			// The value is stored with no validation; null is accepted here as it stands.
			FValue = value;
		}
    }


}   // class TElKMIPCommonAttribute

#endregion

#region TElKMIPCryptographicAlgorithmAttribute

/// <summary>
/// "Cryptographic Algorithm" attribute.
/// </summary>
public class TElKMIPCryptographicAlgorithmAttribute : TElKMIPIntegerAttribute
{
	protected internal override void SetValue(System.Int32 Value)
	{
		// Accepted algorithm codes are 1 to 27 inclusive.
		if ((Value >= 1) && (Value <= 27))
		{
			FValue = Value;
		}
		else
		{
			throw new EElKMIPError("Unknown Cryptographic Algorithm");
		}
	}

	public TElKMIPCryptographicAlgorithmAttribute() : base()
	{
		Clear();
		FName = "Cryptographic Algorithm";

		FReadOnly = true;
	}

	public TElKMIPCryptographicAlgorithmAttribute(int Value) : this()
	{
		SetValue(Value);
	}


	public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
	{
		if (!IsSet())
			throw new EElKMIPError("Invalid Attribute");

		base.SaveToNode(ANode, SaveIndex);

		ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE, 0x05, FValue, (byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_CRYPTOGRAPHIC_ALGORITHM));
	} // TElKMIPCryptographicAlgorithmAttribute.SaveToNode

	public override void LoadFromNode(TElKMIPNode ANode)
	{
		if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
		{
			Clear();

			System.Int32 ind = LoadFromBaseNode(ANode);
			if (ind >= 0)
			{
				int value = ANode[ind].ValueAsInteger;
				// This repeats the range test in SetValue, giving the same error text for an
				// out-of-range code.
				if ((value >= 1) && (value <= 27))
				{
					SetValue(value);
				}
				else
				{
					throw new EElKMIPError("Unknown Cryptographic Algorithm");
				}
			}
			else
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			if (!(base.IsSet()))
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
		else
		{
			throw new EElKMIPError("Wrong Tag Name");
		}
	} // TElKMIPCryptographicAlgorithmAttribute.LoadFromNode

	public override bool IsSupportedObject(int ObjectType)
	{
		bool result;
		result = ObjectType == 1
				|| ObjectType == 2
				|| ObjectType == 3
				|| ObjectType == 4
				|| ObjectType == 5
				|| ObjectType == 9;
		return result;
	} // TElKMIPCryptographicAlgorithmAttribute.IsSupportedObject

}	// class TElKMIPCryptographicAlgorithmAttribute

#endregion

#region TElKMIPDigitalSignatureAlgorithmAttribute

/// <summary>
/// "Digital Signature Algorithm" attribute.
/// </summary>
public class TElKMIPDigitalSignatureAlgorithmAttribute : TElKMIPIntegerAttribute
{
	protected internal override void SetValue(System.Int32 Value)
	{
		// Accepted signature algorithm codes are 1 to 16 inclusive.
		if ((Value >= 1) && (Value <= 16))
		{
			FValue = Value;
		}
		else
		{
			throw new EElKMIPError("Unknown Digital Signature Algorithm");
		}
	} // TElKMIPDigitalSignatureAlgorithmAttribute.SetValue

	public TElKMIPDigitalSignatureAlgorithmAttribute() : base()
	{
		Clear();
		FName = "Digital Signature Algorithm";

		FReadOnly = true;
		// Several signature algorithms can be listed, one per index.
		FMultiple = true;
	}

	public TElKMIPDigitalSignatureAlgorithmAttribute(int Value, int Index = 0) : this()
	{
		SetValue(Value);
		// The index is assigned directly rather than through SetIndex. This is harmless here
		// because the class is always multiple. A value of 0 means the index is not written on
		// save.
		FIndex = Index;
	}

	public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
	{
		if (!IsSet())
			throw new EElKMIPError("Invalid Attribute");

		base.SaveToNode(ANode, SaveIndex);

		ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE, 0x05, FValue, (byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_DIGITAL_SIGNATURE_ALGORITHM));
	} // TElKMIPDigitalSignatureAlgorithmAttribute.SaveToNode

	public override void LoadFromNode(TElKMIPNode ANode)
	{
		if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
		{
			Clear();

			System.Int32 ind = LoadFromBaseNode(ANode);
			if (ind >= 0)
			{
				int value;
				value = ANode[ind].ValueAsInteger;
				if ((value >= 1) && (value <= 16))
				{
					SetValue(value);
				}
				else
				{
					throw new EElKMIPError("Unknown Digital Signature Algorithm");
				}
			}
			else
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			if (!(base.IsSet()))
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
		else
		{
			throw new EElKMIPError("Wrong Tag Name");
		}
	} // TElKMIPDigitalSignatureAlgorithmAttribute.LoadFromNode

	public override bool IsSupportedObject(int ObjectType)
	{
		bool result;
		// Only object types 1 and 9 accept this attribute.
		switch (ObjectType)
		{
			case 1:
			case 9:
				result = true;
				break;
			default:
				result = false;
				break;
		}

		return result;
	} // TElKMIPDigitalSignatureAlgorithmAttribute.IsSupportedObject

}	// class TElKMIPDigitalSignatureAlgorithmAttribute

#endregion

#region TElKMIPCryptographicLengthAttribute

/// <summary>
/// "Cryptographic Length" attribute.
/// </summary>
public class TElKMIPCryptographicLengthAttribute : TElKMIPIntegerAttribute
{
	protected internal override void SetValue(System.Int32 Value)
	{
		// No range check is done: any integer is stored, but a value of 0 or below leaves the
		// attribute unset, so saving it throws.
		FValue = Value;
	}

	public TElKMIPCryptographicLengthAttribute() : base()
	{
		Clear();
		FName = "Cryptographic Length";

		FReadOnly = true;
	}

	public TElKMIPCryptographicLengthAttribute(int Value) : this()
	{
		SetValue(Value);
	}

	public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
	{
		if (!IsSet())
			throw new EElKMIPError("Invalid Attribute");

		base.SaveToNode(ANode, SaveIndex);

		// The value is written as a plain integer with no enumeration tag, unlike the enumerated
		// attributes.
		ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE, 0x02, FValue, (byte[])null));
	} // TElKMIPCryptographicLengthAttribute.SaveToNode

	public override void LoadFromNode(TElKMIPNode ANode)
	{
		if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
		{
			Clear();

			System.Int32 ind = LoadFromBaseNode(ANode);
			if (ind >= 0)
			{
				SetValue(ANode[ind].ValueAsInteger);
			}
			else
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			// This is the only validation of a loaded length: a non-positive value is rejected
			// here as "Invalid Attribute".
			if (!(IsSet()))
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
		else
		{
			throw new EElKMIPError("Wrong Tag Name");
		}
	} // TElKMIPCryptographicLengthAttribute.LoadFromNode

	public override bool IsSupportedObject(int ObjectType)
	{
		bool result;
		result = ObjectType == 1
				|| ObjectType == 2
				|| ObjectType == 3
				|| ObjectType == 4
				|| ObjectType == 5
				|| ObjectType == 9;
		return result;
	} // TElKMIPCryptographicLengthAttribute.IsSupportedObject

}	// class TElKMIPCryptographicLengthAttribute

#endregion

#region TElKMIPStateAttribute

/// <summary>
/// "State" attribute.
/// </summary>
public class TElKMIPStateAttribute : TElKMIPIntegerAttribute
{
	protected internal override void SetValue(System.Int32 Value)
	{
		// Accepted state codes are 1 to 6 inclusive.
		if ((Value >= 1) && (Value <= 6))
		{
			FValue = Value;
		}
		else
		{
			throw new EElKMIPError("Unknown State");
		}
	}

	public TElKMIPStateAttribute() : base()
	{
		Clear();
		FName = "State";

		FReadOnly = true;
	}

	public TElKMIPStateAttribute(int Value) : this()
	{

		SetValue(Value);
	}

	public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
	{
		if (!IsSet())
			throw new EElKMIPError("Invalid Attribute");

		base.SaveToNode(ANode, SaveIndex);

		ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE, 0x05, FValue, (byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_STATE));
	} // TElKMIPStateAttribute.SaveToNode

	public override void LoadFromNode(TElKMIPNode ANode)
	{
		if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
		{
			Clear();

			System.Int32 ind = LoadFromBaseNode(ANode);
			if (ind >= 0)
			{
				int value;
				value = ANode[ind].ValueAsInteger;
				if ((value >= 1) && (value <= 6))
				{
					SetValue(value);
				}
				else
				{
					throw new EElKMIPError("Unknown State");
				}
			}
			else
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			if (!(base.IsSet()))
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
		else
		{
			throw new EElKMIPError("Wrong Tag Name");
		}
	} // TElKMIPStateAttribute.LoadFromNode

}	// class TElKMIPStateAttribute

#endregion

#region TElKMIPDeactivationDateAttribute

/// <summary>
/// "Deactivation Date" attribute.
/// </summary>
public class TElKMIPDeactivationDateAttribute : TElKMIPDateTimeAttribute
{
	public TElKMIPDeactivationDateAttribute() : base()
	{
		FName = "Deactivation Date";

		// Setting the value does not check the read-only flag; the flag is only reported.
		FReadOnly = true;
	}

	/// <summary>
	/// A simplified constructor of a Date-Time attribute
	/// </summary>
	/// <param name="Value">Date-Time value to set.</param>
	public TElKMIPDeactivationDateAttribute(DateTime Value) : this()
	{
		SetValue(Value);
	}

}	// class TElKMIPDeactivationDateAttribute

#endregion

#region TElKMIPDateTimeAttribute

/// <summary>
/// A base class for Date-Time attributes.
/// </summary>
public class TElKMIPDateTimeAttribute : TElKMIPAttribute
{
	protected internal System.DateTime FValue;
	/// <summary>
	/// Separate flag because every DateTime is a legal value; this flag alone decides whether the
	/// attribute is set.
	/// </summary>
	protected internal bool FIsSetValue;

	protected internal override void Clear()
	{
		base.Clear();
		// FValue keeps its old contents after Clear; the cleared flag is what marks it unset.
		FIsSetValue = false;
	}

	protected internal void SetValue(DateTime Value)
	{
		FIsSetValue = true;
        FValue = Value;
	}


    public TElKMIPDateTimeAttribute() : base()
    {
		Clear();
    }

    public override bool IsSet()
    {
		bool result;

		// Unlike the base class, the name is not checked. A date-time attribute with an empty name
		// still counts as set once it has a value.
		result = FIsSetValue;
		return result;

    }

    public override void SaveToNode(TElKMIPNode ANode, bool SaveIndex = true)
    {
            if (!IsSet())
                throw new EElKMIPError("Invalid Attribute");

            base.SaveToNode(ANode, SaveIndex);

            // This constructor takes no type byte; the node type is chosen by the DateTime
            // overload.
            ANode.AddChildNode(new TElKMIPNode((byte[])SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE_VALUE, FValue));
    }

    public override void LoadFromNode(TElKMIPNode ANode)
    {
		if (SBUtils.__Global.CompareContent(ANode.TagName, SBKMIPEncodingCommon.__Global.SB_KMIP_TAG_ATTRIBUTE))
		{
			Clear();

			System.Int32 valueIndex = LoadFromBaseNode(ANode);

			if (valueIndex >= 0)
			{
				// A conversion failure is logged, not rethrown. Because Clear left the flag false,
				// the IsSet check below then throws "Invalid Attribute" instead of the original
				// error.
				try
				{
					DateTime value = ANode[valueIndex].ValueAsDateTime;
					SetValue(value);
				}
				catch (Exception e)
				{
                    // Logging happens only when a dumper exists and is enabled; otherwise the
                    // error is dropped silently before the IsSet check.
                    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlDisabled)
                    {
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPDateTimeAttribute", "LoadFromNode", e.Message);
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPDateTimeAttribute", "LoadFromNode", "Node with an error:");
                        SBKMIPEncodingCommon.__Global.DumperKMIPNode(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPDateTimeAttribute", "LoadFromNode", ANode);
                    }
				}
			}
			else
			{
				throw new EElKMIPError("Invalid Attribute");
			}

			if (!(IsSet()))
			{
				throw new EElKMIPError("Invalid Attribute");
			}
		}
		else
		{
			throw new EElKMIPError("Wrong Tag Name");
		}

    }

	public override void Assign(TElKMIPAttribute Source)
	{
		if (!(Source is TElKMIPDateTimeAttribute))
			throw new EElKMIPError("Invalid type cast");

		base.Assign(Source);
        FValue = (Source as TElKMIPDateTimeAttribute).Value;
		// The source's set flag is copied as well, so assigning from an unset source makes this
		// one unset, whatever value was copied.
		FIsSetValue = (Source as TElKMIPDateTimeAttribute).IsSetValue;

	}

    /// <summary>
    /// Date-Time value.
    /// </summary>
    public System.DateTime Value
    {
		get
		{
			return FValue;
		}

		set
		{
			SetValue(value);
		}
    }

    /// <summary>
    /// Indicates whether the value of the attribute is set.
    /// </summary>
    public bool IsSetValue
    {
		get
		{
			return FIsSetValue;
		}
    }

}	// class TElKMIPDateTimeAttribute

#endregion
}
