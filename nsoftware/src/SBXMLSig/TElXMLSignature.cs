/*
 * Models an XML signature and its parts as objects that are filled in, reset with Clear and
 * released with Destroy. TElXMLSignature creates its SignedInfo and SignatureValue in the
 * constructor and creates KeyInfo, Objects and QualifyingProperties on first access. Two flags
 * record whether it owns the qualifying properties and their reference list, since setters can
 * swap in objects the caller owns. TElXMLSignedInfo uses the same pattern for its reference list,
 * TElXMLObject holds arbitrary data items, and TElXMLObjectList owns a list of such objects. Each
 * Clear frees the lazily created parts, so the next access builds fresh ones.
 */
namespace SBXMLSig
{
	using System;
	#pragma warning disable 1573
	#pragma warning disable 1591

	#region Import

	using SBUtils;
	using SBXMLCore;
	using SBXMLSec;
	using SBXMLAdES;
	using SBCryptoProv;
	using SBXMLDefs;
	using SBAsn1;

	#endregion

	#region Record Types

	public class TElXMLSignature : SBXMLCore.TElXMLCustomElement, IDisposable 
	{
		
		//TElXMLSignature Class
		//This class defines XML signature structure
		
		
		protected internal string FID;
		protected internal SBXMLSec.TElXMLKeyInfo FKeyInfo;
		protected internal TElXMLSignedInfo FSignedInfo;
		protected internal TElXMLSignatureValue FSignatureValue;
		protected internal TElXMLObjectList FObjects;
		protected internal string FSignaturePrefix;
		protected internal Int16 FSignatureCompliance;
		/// <summary>
		/// Passed on to KeyInfo only at the moment KeyInfo is created.
		/// </summary>
		protected internal SBCryptoProv.TElCustomCryptoProviderManager FCryptoProviderManager;
		protected internal SBXMLAdES.TElXMLQualifyingProperties FQualifyingProperties;
		protected internal SBXMLAdES.TElXMLQualifyingPropertiesReferenceList FQualifyingPropertiesReferences;

		// if true then FQualifyingProperties must be freed on TElXMLSignature destroy
		protected internal bool FOwnQualifyingProperties;
		// if true then TElXMLQualifyingPropertiesReferenceList must be freed on TElXMLSignature destroy
		protected internal bool FOwnQualifyingPropertiesReferences;
		
		protected internal SBXMLSec.TElXMLKeyInfo GetKeyInfo()
		{
			// Creates KeyInfo on first access and gives it the current crypto provider manager. A
			// manager set later does not reach an existing KeyInfo, but Clear frees KeyInfo, so
			// the next access picks up the newer manager.
			if (FKeyInfo == null)
			{
				FKeyInfo = new SBXMLSec.TElXMLKeyInfo();
				FKeyInfo.CryptoProviderManager = FCryptoProviderManager;
			}
			SBXMLSec.TElXMLKeyInfo result = FKeyInfo;
			return result;
		}

		protected internal TElXMLObjectList GetObjects()
		{
			// Objects is created on first access and is freed by Clear and Destroy.
			if (FObjects == null)
			{
				FObjects = new TElXMLObjectList();
			}
			TElXMLObjectList result = FObjects;
			return result;
		}

		protected internal SBXMLAdES.TElXMLQualifyingProperties GetQualifyingProperties()
		{
			// Creates an owned instance on first access, so the QualifyingProperties getter never
			// returns null, even after null has been assigned.
			if (FQualifyingProperties == null)
			{
				FQualifyingProperties = new SBXMLAdES.TElXMLQualifyingProperties((Int16)(3));
				FOwnQualifyingProperties = true;
			}
			SBXMLAdES.TElXMLQualifyingProperties result = FQualifyingProperties;
			return result;
		}

		protected internal void SetQualifyingProperties(SBXMLAdES.TElXMLQualifyingProperties Value)
		{
			// Assigning the object already held returns early; without this check, an owned object
			// would be freed and then stored again.
			if (object.ReferenceEquals(Value, FQualifyingProperties))
				return;
			// The previous value is freed only if this signature created it. The new value is
			// marked as not owned, so the caller stays responsible for freeing it.
			if (FOwnQualifyingProperties)
			{
				{   object __tmp_0_0 = FQualifyingProperties;
					SBUtils.__Global.FreeAndNil(ref __tmp_0_0);
					FQualifyingProperties = (SBXMLAdES.TElXMLQualifyingProperties)(__tmp_0_0); }
			}
			FOwnQualifyingProperties = false;
			FQualifyingProperties = Value;
		}

		protected internal void SetQualifyingPropertiesReferences(SBXMLAdES.TElXMLQualifyingPropertiesReferenceList Value)
		{
			// Follows the same ownership rules as SetQualifyingProperties. This property has no
			// lazy creation, so after null is assigned its getter returns null.
			if (object.ReferenceEquals(Value, FQualifyingPropertiesReferences))
				return;
			if (FOwnQualifyingPropertiesReferences)
			{
				{   object __tmp_1_1 = FQualifyingPropertiesReferences;
					SBUtils.__Global.FreeAndNil(ref __tmp_1_1);
					FQualifyingPropertiesReferences = (SBXMLAdES.TElXMLQualifyingPropertiesReferenceList)(__tmp_1_1); }
			}
			FOwnQualifyingPropertiesReferences = false;
			FQualifyingPropertiesReferences = Value;
		}
		
		public TElXMLSignature() : base()
		{
			
			FSignedInfo = new TElXMLSignedInfo();
			FSignatureValue = new TElXMLSignatureValue();
			FQualifyingProperties = null;
			FOwnQualifyingProperties = false;
			// The reference list exists from construction and stays owned until a setter replaces
			// it.
			FQualifyingPropertiesReferences = new SBXMLAdES.TElXMLQualifyingPropertiesReferenceList();
			FOwnQualifyingPropertiesReferences = true;
			// The default prefix is built from character codes and can be changed only through the
			// SignaturePrefix setter.
			FSignaturePrefix = new string(new char[] { (char)(100), (char)(115) });
			FSignatureCompliance = 0;
			FID = SBXMLDefs.__Global.EmptyXMLString;
			
			// KeyInfo and Objects stay null until their getters run.
			FKeyInfo = null;
			FObjects = null;
			FCryptoProviderManager = null;
		}
		
		public override void Destroy()
		{
			
			{   object __tmp_1_2 = FKeyInfo;
				// KeyInfo, Objects, SignatureValue and SignedInfo belong to this signature and are
				// freed here unconditionally.
				SBUtils.__Global.FreeAndNil(ref __tmp_1_2);
				FKeyInfo = (SBXMLSec.TElXMLKeyInfo)(__tmp_1_2); }
			
			{   object __tmp_3_3 = FObjects;
				SBUtils.__Global.FreeAndNil(ref __tmp_3_3);
				FObjects = (TElXMLObjectList)(__tmp_3_3); }
			{   object __tmp_4_4 = FSignatureValue;
				SBUtils.__Global.FreeAndNil(ref __tmp_4_4);
				FSignatureValue = (TElXMLSignatureValue)(__tmp_4_4); }
			{   object __tmp_5_5 = FSignedInfo;
				SBUtils.__Global.FreeAndNil(ref __tmp_5_5);
				FSignedInfo = (TElXMLSignedInfo)(__tmp_5_5); }
			// The qualifying properties and their reference list are freed only when owned. Ones
			// supplied by a caller are just dropped.
			if (FOwnQualifyingProperties)
			{
				{   object __tmp_6_6 = FQualifyingProperties;
					SBUtils.__Global.FreeAndNil(ref __tmp_6_6);
					FQualifyingProperties = (TElXMLQualifyingProperties)(__tmp_6_6); }
			}
			else
			{
				FQualifyingProperties = null;
			}
			if (FOwnQualifyingPropertiesReferences)
			{
				{   object __tmp_7_7 = FQualifyingPropertiesReferences;
					SBUtils.__Global.FreeAndNil(ref __tmp_7_7);
					FQualifyingPropertiesReferences = (TElXMLQualifyingPropertiesReferenceList)(__tmp_7_7); }
			}
			else
			{
				FQualifyingPropertiesReferences = null;
			}

			SBUtils.__Global.ReleaseString(ref FID);
			SBUtils.__Global.ReleaseString(ref FSignaturePrefix);

			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			
			FID = SBXMLDefs.__Global.EmptyXMLString;
			
			// SignedInfo and SignatureValue are emptied in place rather than freed, so their
			// getters keep returning the same instances after Clear.
			FSignedInfo.Clear();
			FSignatureValue.Clear();

			FSignatureCompliance = 0;

			{   object __tmp_2_8 = FKeyInfo;
				// KeyInfo and Objects are freed, and their getters rebuild them on the next
				// access.
				SBUtils.__Global.FreeAndNil(ref __tmp_2_8);
				FKeyInfo = (SBXMLSec.TElXMLKeyInfo)(__tmp_2_8); }
			
			{   object __tmp_8_9 = FObjects;
				SBUtils.__Global.FreeAndNil(ref __tmp_8_9);
				FObjects = (TElXMLObjectList)(__tmp_8_9); }
			
			if (FOwnQualifyingProperties)
			{
				{   object __tmp_9_10 = FQualifyingProperties;
					SBUtils.__Global.FreeAndNil(ref __tmp_9_10);
					FQualifyingProperties = (TElXMLQualifyingProperties)(__tmp_9_10); }
			}
			else
			{
				FQualifyingProperties = null;
			}
			
			// After Clear no qualifying properties are held, so the next getter call creates a new
			// owned instance.
			FOwnQualifyingProperties = false;
			
			// The reference list is kept and emptied, whether it is owned or was supplied by a
			// caller, and its ownership flag is left unchanged.
			if (FQualifyingPropertiesReferences != null)
			{
				FQualifyingPropertiesReferences.Clear();
			}
		}
		
		public string ID
		{
			get { return FID; }
			set { FID = value; }
		}
		
		public TElXMLSignedInfo SignedInfo
		{
			get { return FSignedInfo; }
		}
		
		public TElXMLSignatureValue SignatureValue
		{
			get { return FSignatureValue; }
		}
		
		public SBXMLSec.TElXMLKeyInfo KeyInfo
		{
			get
			{
				{   TElXMLSignature __d1__t1__ = this;   SBXMLSec.TElXMLKeyInfo __r1__t1__ = __d1__t1__.GetKeyInfo();   return __r1__t1__;   }
			}
		}
		
		public TElXMLObjectList Objects
		{
			get
			{
				{   TElXMLSignature __d1__t1__ = this;   TElXMLObjectList __r1__t1__ = __d1__t1__.GetObjects();   return __r1__t1__;   }
			}
		}
		
		public string SignaturePrefix
		{
			set { FSignaturePrefix = value; }
		}

		public Int16 SignatureCompliance
		{
			get { return FSignatureCompliance; }
			set { FSignatureCompliance = value; }
		}

		public SBCryptoProv.TElCustomCryptoProviderManager CryptoProviderManager
		{
			set { FCryptoProviderManager = value; }
		}

		public SBXMLAdES.TElXMLQualifyingProperties QualifyingProperties
		{
			get
			{
				{   TElXMLSignature __d1__t1__ = this;   SBXMLAdES.TElXMLQualifyingProperties __r1__t1__ = __d1__t1__.GetQualifyingProperties();   return __r1__t1__;   }
			}
			set
			{
				{   TElXMLSignature __d1__t2__ = this;   __d1__t2__.SetQualifyingProperties(value);   }
			}
		}

		public SBXMLAdES.TElXMLQualifyingPropertiesReferenceList QualifyingPropertiesReferences
		{
			get { return FQualifyingPropertiesReferences; }
			set
			{
				{   TElXMLSignature __d1__t2__ = this;   __d1__t2__.SetQualifyingPropertiesReferences(value);   }
			}
		}

	}
	
	/// <summary>
	/// Holds canonicalization settings, the signature method and the reference list. The signature
	/// method and SigPropRef are always owned by this object; the reference list is owned only when
	/// GetReferences created it.
	/// </summary>
	public class TElXMLSignedInfo : SBXMLCore.TElXMLCustomElement
	{
		
		protected internal string FID;
		protected internal string FCanonicalizationMethod;
		protected internal string FInclNSPrefixList;
		protected internal string FExclCanonPrefix;
		protected internal TElXMLSignatureMethodType FSignatureMethod;
		protected internal SBXMLSec.TElXMLReferenceList FReferences;
		/// <summary>
		/// Freed by both Destroy and Clear, and exposed only through the read-only SigPropRef.
		/// </summary>
		protected internal SBXMLSec.TElXMLReference FSigPropRef;
		/// <summary>
		/// Set to -1 at construction and again on Clear.
		/// </summary>
		protected internal int FSigPropRefIndex;

		protected internal bool FOwnReferences;
		
		protected internal SBXMLSec.TElXMLReferenceList GetReferences()
		{
			// First access creates a list this object owns. A list given through the setter is
			// never freed by this object.
			if (FReferences == null)
			{
				FReferences = new SBXMLSec.TElXMLReferenceList();
				FOwnReferences = true;
			}
			SBXMLSec.TElXMLReferenceList result = FReferences;
			return result;
		}
		
		protected internal TElXMLSignatureMethodType GetSignatureMethod()
		{
			// Created on first access and freed by Clear and Destroy, so the SignatureMethod
			// getter never returns null.
			if (FSignatureMethod == null)
			{
				FSignatureMethod = new TElXMLSignatureMethodType();
			}
			TElXMLSignatureMethodType result = FSignatureMethod;
			return result;
		}
		
		protected internal void SetReferences(SBXMLSec.TElXMLReferenceList Value)
		{
			// Assigning the current list does nothing. Otherwise an owned list is freed before the
			// new one is stored as not owned.
			if (object.ReferenceEquals(Value, FReferences))
				return;
			if (FOwnReferences)
			{
				{   object __tmp_10_11 = FReferences;
					SBUtils.__Global.FreeAndNil(ref __tmp_10_11);
					FReferences = (SBXMLSec.TElXMLReferenceList)(__tmp_10_11); }
			}
			FOwnReferences = false;
			FReferences = Value;
		}
		
		public TElXMLSignedInfo() : base()
		{
			
			FID = SBXMLDefs.__Global.EmptyXMLString;
			FCanonicalizationMethod = SBXMLDefs.__Global.EmptyXMLString;
			FInclNSPrefixList = SBXMLDefs.__Global.EmptyXMLString;
			// Set from character codes at construction. Clear does not reset it, and nothing else
			// in this class changes it.
			FExclCanonPrefix = new string(new char[] { (char)(101), (char)(99) });
			FSignatureMethod = null;
			FReferences = null;
			FOwnReferences = false;
			FSigPropRef = null;
			FSigPropRefIndex = -1;
		}
		
		public override void Destroy()
		{
			{   object __tmp_11_12 = FSignatureMethod;
				SBUtils.__Global.FreeAndNil(ref __tmp_11_12);
				FSignatureMethod = (TElXMLSignatureMethodType)(__tmp_11_12); }
			if (FOwnReferences)
			{
				{   object __tmp_12_13 = FReferences;
					SBUtils.__Global.FreeAndNil(ref __tmp_12_13);
					FReferences = (SBXMLSec.TElXMLReferenceList)(__tmp_12_13); }
			}
			else
			{
				FReferences = null;
			}
			{   object __tmp_13_14 = FSigPropRef;
				SBUtils.__Global.FreeAndNil(ref __tmp_13_14);
				FSigPropRef = (SBXMLSec.TElXMLReference)(__tmp_13_14); }

			SBUtils.__Global.ReleaseString(ref FID);
			SBUtils.__Global.ReleaseString(ref FCanonicalizationMethod);
			SBUtils.__Global.ReleaseString(ref FInclNSPrefixList);
			SBUtils.__Global.ReleaseString(ref FExclCanonPrefix);

			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			
			FID = SBXMLDefs.__Global.EmptyXMLString;
			FCanonicalizationMethod = SBXMLDefs.__Global.EmptyXMLString;
			FInclNSPrefixList = SBXMLDefs.__Global.EmptyXMLString;
			{   object __tmp_14_15 = FSigPropRef;
				SBUtils.__Global.FreeAndNil(ref __tmp_14_15);
				FSigPropRef = (SBXMLSec.TElXMLReference)(__tmp_14_15); }
			{   object __tmp_15_16 = FSignatureMethod;
				SBUtils.__Global.FreeAndNil(ref __tmp_15_16);
				FSignatureMethod = (TElXMLSignatureMethodType)(__tmp_15_16); }
			if (FOwnReferences)
			{
				{   object __tmp_16_17 = FReferences;
					SBUtils.__Global.FreeAndNil(ref __tmp_16_17);
					FReferences = (SBXMLSec.TElXMLReferenceList)(__tmp_16_17); }
			}
			else
			{
				FReferences = null;
			}

			FSigPropRefIndex = -1;
			// With the flag reset and the list null, the next GetReferences call creates a new
			// list and owns it.
			FOwnReferences = false;
		}
		
		public string ID
		{
			get { return FID; }
			set { FID = value; }
		}
		
		public string CanonicalizationMethod
		{
			get { return FCanonicalizationMethod; }
			set { FCanonicalizationMethod = value; }
		}

		public string InclusiveNamespacesPrefixList
		{
			get { return FInclNSPrefixList; }
			set { FInclNSPrefixList = value; }
		}

		public TElXMLSignatureMethodType SignatureMethod
		{
			get
			{
				{   TElXMLSignedInfo __d1__t1__ = this;   TElXMLSignatureMethodType __r1__t1__ = __d1__t1__.GetSignatureMethod();   return __r1__t1__;   }
			}
		}
		
		public SBXMLSec.TElXMLReferenceList References
		{
			get
			{
				{   TElXMLSignedInfo __d1__t1__ = this;   SBXMLSec.TElXMLReferenceList __r1__t1__ = __d1__t1__.GetReferences();   return __r1__t1__;   }
			}
			set
			{
				{   TElXMLSignedInfo __d1__t2__ = this;   __d1__t2__.SetReferences(value);   }
			}
		}

		public SBXMLSec.TElXMLReference SigPropRef
		{
			get { return FSigPropRef; }
		}
		
	}
	
	/// <summary>
	/// Holds the ID and raw bytes of a signature value.
	/// </summary>
	public class TElXMLSignatureValue : SBXMLCore.TElXMLCustomElement
	{
		protected internal string FID;
		protected internal byte[] FValue;
		
		protected internal void SetValue(byte[] v)
		{
			// The setter passes the array through CloneArray rather than storing the caller's
			// reference, while the getter returns the stored field itself.
			FValue = SBUtils.__Global.CloneArray(v);
		}
		
		public TElXMLSignatureValue() : base()
		{
			
			FID = SBXMLDefs.__Global.EmptyXMLString;
			// Starts as a zero-length array through SetLength and returns to zero length on Clear.
			SBUtils.__Global.SetLength(ref FValue, 0);
		}
		
		public override void Destroy()
		{

			SBUtils.__Global.ReleaseString(ref FID);
			SBUtils.__Global.ReleaseArray(ref FValue);

			base.Destroy();
		}
		
		public override void Clear()
		{
			base.Clear();
			
			FID = SBXMLDefs.__Global.EmptyXMLString;
			SBUtils.__Global.SetLength(ref FValue, 0);
		}
		
		public string ID
		{
			get { return FID; }
			set { FID = value; }
		}
		
		public byte[] Value
		{
			get { return FValue; }
			set
			{
				{   TElXMLSignatureValue __d1__t2__ = this;   __d1__t2__.SetValue(value);   }
			}
		}
		
	}
	
	public class TElXMLObject : SBXMLCore.TElXMLCustomElement
	{
		protected internal string FID;
		protected internal string FMimeType;
		protected internal string FEncoding;
		/// <summary>
		/// Takes arbitrary items through DataList. Items that implement IDisposable are disposed by
		/// Clear and Destroy; other items are only removed from the list.
		/// </summary>
		protected internal SBLists.ArrayList FDataList;
		
		protected internal void ClearData()
		{

			for (int I = 0; I <= FDataList.Count - 1; I++)
			{
				// Only entries that implement IDisposable are disposed; every slot is set to null
				// either way.
				if (FDataList[I] is IDisposable)
				{
					((IDisposable)(FDataList[I])).Dispose();
				}
				FDataList[I] = null;
			}

			FDataList.Clear();
		}
		
		public TElXMLObject() : base()
		{
			
			FDataList = new SBLists.ArrayList();
			FID = SBXMLDefs.__Global.EmptyXMLString;
			FMimeType = SBXMLDefs.__Global.EmptyXMLString;
			FEncoding = SBXMLDefs.__Global.EmptyXMLString;
		}
		
		public override void Destroy()
		{
			{   TElXMLObject __d1__t1__ = this;   __d1__t1__.ClearData();   }

			{   object __tmp_17_18 = FDataList;
				SBUtils.__Global.FreeAndNil(ref __tmp_17_18);
				FDataList = (SBLists.ArrayList)(__tmp_17_18); }

			SBUtils.__Global.ReleaseString(ref FID);
			SBUtils.__Global.ReleaseString(ref FMimeType);
			SBUtils.__Global.ReleaseString(ref FEncoding);

			base.Destroy();
		}
		
		public override void Clear()
		{
			{   TElXMLObject __d1__t1__ = this;   base.Clear();   __d1__t1__.ClearData();   }
			
			FID = SBXMLDefs.__Global.EmptyXMLString;
			FMimeType = SBXMLDefs.__Global.EmptyXMLString;
			FEncoding = SBXMLDefs.__Global.EmptyXMLString;
		}
		
		public bool IsEmpty()
		{
            // True only when ID, MimeType and Encoding are all null or empty and DataList holds no
            // items.
            bool result = (string.IsNullOrEmpty(FID)
                && string.IsNullOrEmpty(FMimeType)
                && string.IsNullOrEmpty(FEncoding)
                && FDataList.Count == 0);
			return result;
		}
		
		public string ID
		{
			get { return FID; }
			set { FID = value; }
		}
		
		/// <summary>
		/// MimeType and Encoding are write-only. In this class they are read only by IsEmpty and
		/// reset by Clear.
		/// </summary>
		public string MimeType
		{
			set { FMimeType = value; }
		}
		
		public string Encoding
		{
			set { FEncoding = value; }
		}
		
		public SBLists.ArrayList DataList
		{
			get { return FDataList; }
		}
		
	}
	
	/// <summary>
	/// Keeps an ordered list of TElXMLObject entries that it owns. Add refuses null, Delete and
	/// Clear free entries, and Destroy runs Clear before freeing the list.
	/// </summary>
	public class TElXMLObjectList : SBBaseClasses.TSBDisposableBase
	{
		protected internal SBLists.ArrayList FObjects;
		
		protected internal int GetCount()
		{
			int result = FObjects.Count;
			return result;
		}
		
		protected internal TElXMLObject GetObjects(int Index)
		{
			TElXMLObject result;
			if ((Index >= 0) && (Index < Count))
			{
				result = FObjects[Index] as TElXMLObject;
			}
			else
			{
				// This list throws EElXMLSecurityError, while the reference and property lists
				// throw EElXMLError for the same out-of-range case.
				throw new EElXMLSecurityError(724995, "Index out of bounds ({0}).", Index);
			}
			return result;
		}
		
		public TElXMLObjectList() : base()
		{
			
			FObjects = new SBLists.ArrayList();
		}
		
		public override void Destroy()
		{
			{   TElXMLObjectList __d1__t1__ = this;   __d1__t1__.Clear();   }

			{   object __tmp_18_19 = FObjects;
				SBUtils.__Global.FreeAndNil(ref __tmp_18_19);
				FObjects = (SBLists.ArrayList)(__tmp_18_19); }

			base.Destroy();
		}
		
		public int Add(TElXMLObject AObject)
		{
			int result;
			if (AObject != null)
			{
				result = FObjects.Add(AObject);
			}
			else
			{
				// A null object is not stored and gives -1.
				result = -1;
			}
			return result;
		}
		
		public void Clear()
		{

			// Each object is freed and its slot set to null before the list is emptied.
			for (int I = 0; I <= FObjects.Count - 1; I++)
			{
				(FObjects[I] as TElXMLObject).Free();
				FObjects[I] = null;
			}

			FObjects.Clear();
		}
		
		public int Count
		{
			get
			{
				{   TElXMLObjectList __d1__t1__ = this;   int __r1__t1__ = __d1__t1__.GetCount();   return __r1__t1__;   }
			}
		}
		
		public void Delete(int Index)
		{
			// Frees the object and then removes its slot. An index outside 0 to Count-1 throws and
			// leaves the list unchanged.
			if ((Index >= 0) && (Index < Count))
			{
				(FObjects[Index] as TElXMLObject).Free();
				FObjects.RemoveAt(Index);
			}
			else
			{
				throw new EElXMLSecurityError(724995, "Index out of bounds ({0}).", Index);
			}
		}
		[System.Runtime.CompilerServices.IndexerName("Objects")]
		public TElXMLObject this[int Index] 
		{
			get
			{
				{   TElXMLObjectList __d1__t1__ = this;   TElXMLObject __r1__t1__ = __d1__t1__.GetObjects(Index);   return __r1__t1__;   }
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public TElXMLObject get_ObjectsDefault(int Index)
		{
			return GetObjects(Index);
		}
		
	}

	#endregion
}
