/*
 * Keeps an ordered list of KMIP attribute objects and writes them as sibling child nodes of a
 * parent node. Add stores a factory-made copy of the attribute it is given, while the typed Add
 * helpers construct and append a new attribute directly; each add returns the new position.
 * Lookups go by position, by name from a start position, or by name plus the attribute's Index.
 * Assign rebuilds the list as a copy of another list, and Destroy empties and frees the backing
 * ArrayList.
 */
using System;
using SBKMIPConstants;
using SBKMIPEncodingCommon;

using SBLists;

namespace SBKMIPAttributes
{
	public class TElKMIPAttributesList : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Entries are stored untyped and cast back to TElKMIPAttribute on read; positions are the
		/// values returned by the Add methods.
		/// </summary>
		protected internal ArrayList FAttributes;

		/// <summary>
		/// An index at or beyond Count yields null instead of an exception, and the as-cast also
		/// yields null for an entry that is not an attribute.
		/// </summary>
		protected internal TElKMIPAttribute GetItems(int Index)
		{
			TElKMIPAttribute result;
			if (Index < FAttributes.Count)
				result = FAttributes[Index] as TElKMIPAttribute;
			else
				result = null;
			return result;
		}

		protected internal int GetCount()
		{
			int result = FAttributes.Count;
			return result;
		}

		public TElKMIPAttributesList() : base()
		{
			FAttributes = new ArrayList();
		}

		override public void Destroy()
		{
			if (FAttributes.Count > 0)
				this.Clear();

			// FreeAndNil takes an object by ref, so the field goes through a local and is written
			// back, which leaves FAttributes null after Destroy.
			object freed = FAttributes;
			SBUtils.__Global.FreeAndNil(ref freed);
			FAttributes = (ArrayList)freed;

			base.Destroy();
		}

		/// <summary>
		/// Only checks that at least one entry exists; it does not ask the entries whether they are
		/// set themselves.
		/// </summary>
		public bool IsSet()
		{
			bool result = FAttributes.Count > 0;
			return result;
		}

		/// <summary>
		/// Each attribute gets a fresh empty child appended to the parent (AddChildNode returns its
		/// position) and writes itself into it with its index; an empty list writes nothing.
		/// </summary>
		public void SaveToParentNode(TElKMIPNode AParentNode)
		{
			int i, to1;
			{
				to1 = FAttributes.Count - 1;
				for (i = 0; i <= to1; i++)
					GetItems(i).SaveToNode(AParentNode[AParentNode.AddChildNode(null)], true);
			}
		}

		public void Assign(TElKMIPAttributesList Source)
		{
			int I;
			
			I = 0;

			// The list is cleared before the null test, so Assign(null) leaves it empty.
			this.Clear();
			if (Source != null)
			{
				int ind;
				TElKMIPAttributeFactory A = new TElKMIPAttributeFactory();
				try
				{
					int to1;
					{
						to1 = Source.Count - 1;
						for (I = 0; I <= to1; I++)
						{
							// Add stores a copy of the blank factory instance, so the stored entry
							// at the returned position is then filled from the source entry.
							ind = this.Add(A.CreateInstance(Source[I]));
							this.GetItems(ind).Assign(Source[I]);
						}
					}
				}
				catch (Exception E)
				{
					if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPAttributesList", "Assign", E.Message);
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPAttributesList", "Assign", "Attribute with an error:");
						__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPAttributesList", "Assign", Source[I]);
					}
					throw;
				}
				finally
				{
					object freed = A;
					SBUtils.__Global.FreeAndNil(ref freed);
					A = null;
				}
			}
		}

		/// <summary>
		/// Returns -1 and adds nothing for null; otherwise the caller's object itself is not
		/// stored, so later changes to it do not reach the list.
		/// </summary>
		public int Add(TElKMIPAttribute Attribute)
		{
			TElKMIPAttributeFactory A;
			int result = -1;

			if (Attribute != null)
			{
				A = new TElKMIPAttributeFactory();
				try
				{
					// The factory picks the concrete attribute class for Attribute, and Assign
					// then copies its values into the new instance.
					result = FAttributes.Add(A.CreateInstance(Attribute));
					this.GetItems(result).Assign(Attribute);
				}
				catch (Exception E)
				{
					if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPAttributesList", "Add", E.Message);
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPAttributesList", "Add", "Attribute with an error:");
						__Global.DumperKMIPAttribute(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPCommon", "SBKMIPAttributes", "TElKMIPAttributesList", "Add", Attribute);
					}
					throw;
				}
				finally
				{
					object freed = A;
					SBUtils.__Global.FreeAndNil(ref freed);
					A = null;
				}
			}
			return result;
		}

		/// <summary>
		/// The typed helpers append the constructed object itself without a factory copy; argument
		/// checks, such as the link type range in TElKMIPLinkAttribute, happen in those
		/// constructors, and an exception there adds nothing.
		/// </summary>
		public int AddCommonAttribute(string Name, string Value)
		{
			int result = FAttributes.Add(new TElKMIPCommonAttribute(Name, Value));
			return result;
		}

		public int AddUniqueIdentifier(string UniqueIdentifier)
		{
			int result = FAttributes.Add(new TElKMIPUniqueIdentifierAttribute(UniqueIdentifier));
			return result;
		}

		public int AddObjectType(int ObjectType)
		{
			int result = FAttributes.Add(new TElKMIPObjectTypeAttribute(ObjectType));
			return result;
		}

		public int AddCryptographicAlgorithm(int CryptographicAlgorithm)
		{
			int result = FAttributes.Add(new TElKMIPCryptographicAlgorithmAttribute(CryptographicAlgorithm));
			return result;
		}

		public int AddCryptographicLength(int CryptographicLength)
		{
			int result = FAttributes.Add(new TElKMIPCryptographicLengthAttribute(CryptographicLength));
			return result;
		}

		public int AddCryptographicDomainParameters(int QLength, int RecommendedCurve)
		{
			// This attribute is built empty, so QLength and RecommendedCurve are set afterwards
			// through the stored entry at the returned position.
			int result = FAttributes.Add(new TElKMIPCryptographicDomainParametersAttribute());

			((TElKMIPCryptographicDomainParametersAttribute)this.GetItems(result)).QLength = QLength;
			((TElKMIPCryptographicDomainParametersAttribute)this.GetItems(result)).RecommendedCurve = RecommendedCurve;
			return result;
		}

		public int AddCertificateType(int CertificateType)
		{
			int result = FAttributes.Add(new TElKMIPCertificateTypeAttribute(CertificateType));
			return result;
		}

		public int AddCertificateLength(int CertificateLength)
		{
			int result = FAttributes.Add(new TElKMIPCertificateLengthAttribute(CertificateLength));
			return result;
		}

		public int AddX509CertificateIdentifier(byte[] IssuerDistinguishedName, byte[] CertificateSerialNumber)
		{
			int result = FAttributes.Add(new TElKMIPX509CertificateIdentifierAttribute(IssuerDistinguishedName, CertificateSerialNumber));
			return result;
		}

		public int AddX509CertificateSubject(byte[] SubjectDistinguishedName, byte[][] SubjectAlternativeName)
		{
			int result = FAttributes.Add(new TElKMIPX509CertificateSubjectAttribute(SubjectDistinguishedName, SubjectAlternativeName));
			return result;
		}

		public int AddX509CertificateIssuer(byte[] IssuerDistinguishedName, byte[][] IssuerAlternativeName)
		{
			int result = FAttributes.Add(new TElKMIPX509CertificateIssuerAttribute(IssuerDistinguishedName, IssuerAlternativeName));
			return result;
		}

		public int AddDigitalSignatureAlgorithm(int DigitalSignatureAlgorithm, int Index = 0)
		{
			int result = FAttributes.Add(new TElKMIPDigitalSignatureAlgorithmAttribute(DigitalSignatureAlgorithm, Index));
			return result;
		}

		public int AddCryptographicUsageMask(int CryptographicUsageMask)
		{
			int result = FAttributes.Add(new TElKMIPCryptographicUsageMaskAttribute(CryptographicUsageMask));
			return result;
		}

		public int AddState(int State)
		{
			int result = FAttributes.Add(new TElKMIPStateAttribute(State));
			return result;
		}

		public int AddInitialDate(DateTime InitialDate)
		{
			int result = FAttributes.Add(new TElKMIPInitialDateAttribute(InitialDate));
			return result;
		}

		public int AddActivationDate(DateTime ActivationDate)
		{
			int result = FAttributes.Add(new TElKMIPActivationDateAttribute(ActivationDate));
			return result;
		}

		public int AddProcessStartDate(DateTime ProcessStartDate)
		{
			int result = FAttributes.Add(new TElKMIPProcessStartDateAttribute(ProcessStartDate));
			return result;
		}

		public int AddProtectStopDate(DateTime ProtectStopDate)
		{
			int result = FAttributes.Add(new TElKMIPProtectStopDateAttribute(ProtectStopDate));
			return result;
		}

		public int AddDeactivationDate(DateTime DeactivationDate)
		{
			int result = FAttributes.Add(new TElKMIPDeactivationDateAttribute(DeactivationDate));
			return result;
		}

		public int AddFresh(bool Fresh)
		{
			int result = FAttributes.Add(new TElKMIPFreshAttribute(Fresh));
			return result;
		}

		/// <summary>
		/// Link attributes may occur several times; Index is passed to the attribute and is what
		/// GetItemIndexByNameIndex matches on.
		/// </summary>
		public int AddLink(int LinkType, string ObjectIdentifier, int Index = 0)
		{
			int result = FAttributes.Add(new TElKMIPLinkAttribute(LinkType, ObjectIdentifier, Index));
			return result;
		}

		public int AddLastChangeDate(DateTime LastChangeDate)
		{
			int result = FAttributes.Add(new TElKMIPLastChangeDateAttribute(LastChangeDate));
			return result;
		}

		public int AddOriginalCreationDate(DateTime OriginalCreationDate)
		{
			int result = FAttributes.Add(new TElKMIPOriginalCreationDateAttribute(OriginalCreationDate));
			return result;
		}

		/// <summary>
		/// Only removes the references; the entries are not freed here.
		/// </summary>
		public void Clear()
		{
			FAttributes.Clear();
		}

		/// <summary>
		/// IndexerName makes the indexer appear as Items in metadata; reads go through GetItems, so
		/// an index past the end returns null.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Items")]
		public TElKMIPAttribute this[int Index]
		{
			get { return this.GetItems(Index); }
		}
		
		/// <summary>
		/// Linear scan from StartPos returning the first position whose Name equals Name exactly,
		/// or -1. Example: for entries Link, State, Link, a call with "Link" and StartPos 1 returns
		/// 2, and a follow-up with StartPos 3 returns -1, which is how every match is walked.
		/// </summary>
		public int GetItemIndexByName(string Name, int StartPos = 0)
		{
			int i, to1;
			int result = -1;
			{
				to1 = FAttributes.Count - 1;
				for (i = StartPos; i <= to1; i++)
					if (this.GetItems(i).Name == Name)
					{
						result = i;
						break;
					}
			}
			return result;
		}

		/// <summary>
		/// Returns null wherever GetItemIndexByName returns -1.
		/// </summary>
		public TElKMIPAttribute GetItemByName(string Name, int StartPos = 0)
		{
			int item = this.GetItemIndexByName(Name, StartPos);
			TElKMIPAttribute result;
			if (item > -1)
				result = this.GetItems(item);
			else
				result = null;
			return result;
		}

		/// <summary>
		/// Always scans from position 0 and needs both name and Index to match; with two Link
		/// entries holding Index 0 and 1, ("Link", 1) returns the second one's position.
		/// </summary>
		public int GetItemIndexByNameIndex(string Name, int Index)
		{
			int i, to1;
			int result = -1;
			{
				to1 = FAttributes.Count - 1;
				for (i = 0; i <= to1; i++)
					if ((this.GetItems(i).Name == Name) && (this.GetItems(i).Index == Index))
					{
						result = i;
						break;
					}
			}
			return result;
		}

		public int Count
		{
			get { return this.GetCount(); }
		}
	}
}
