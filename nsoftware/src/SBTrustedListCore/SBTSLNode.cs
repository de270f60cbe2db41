/*
 * Models two list nodes of a trusted-list XML tree. TElTSLPostalAddressList reads each
 * PostalAddress child element into a TElTSLPostalAddress that it owns, and writes them back in
 * order through the formatter. TElTSLAnyTypeList keeps TElTSLAnyType items that callers hand to
 * Add and gives bounds-checked read access by index. Both lists free their items before the list
 * is emptied or destroyed, and both call the base node's Clear and Destroy.
 */
using System;

using SBUtils;
using SBPKCS7;
using SBPKCS10;
using SBRDN;
using SBSearch;
using SBX509;
using SBCustomCertStorage;
using SBX509Extensions;
using SBSignedXMLTypes;
using SBDataQualityStatement;



namespace SBTrustedListCore
{
    /// <summary>
    /// Represents the list of postal address elements.
    /// </summary>
    [System.Reflection.DefaultMember("PostalAddresses")]
    public class TElTSLPostalAddressList : TElTSLNode
    {
        /// <summary>
        /// Holds TElTSLPostalAddress objects that this list owns. ClearPostalAddresses frees them,
        /// so the same objects must not be freed anywhere else.
        /// </summary>
        protected internal SBLists.ArrayList FPostalAddresses;

        /// <summary>
        /// Frees each element before emptying the list, because ArrayList.Clear only drops the
        /// references. The check i &lt;= Count-1 skips the loop on an empty list. For example,
        /// Count 3 gives __tmp1 = 2, which is bumped to 3, so i takes the values 0, 1 and 2.
        /// </summary>
        protected internal void ClearPostalAddresses()
        {
            int i;
            int __tmp1 = FPostalAddresses.Count - 1;
            i = 0;
            if (i <= __tmp1)
            {
                __tmp1++;
                do
                {
                    (FPostalAddresses[i] as TElTSLPostalAddress).Free();
                    FPostalAddresses[i] = null;
                    i = i + 1;
                } while (!(i == __tmp1));
            }
            FPostalAddresses.Clear();
        }

        /// <summary>
        /// Uses "PostalAddresses" as the element name by default.
        /// </summary>
        public TElTSLPostalAddressList() : this("PostalAddresses")
        {
        }

        /// <summary>
        /// Constructs a new instance of TElTSLPostalAddressList.
        /// </summary>
        public TElTSLPostalAddressList( string AXMLName ) : base(AXMLName)
        {
            FPostalAddresses = new SBLists.ArrayList();
        }

        /// <summary>
        /// Frees the owned addresses first, then the list object itself, and calls base.Destroy
        /// last.
        /// </summary>
        public override void Destroy()
        {
            TElTSLPostalAddressList Self = this;
            Self.ClearPostalAddresses();
            object __tmp1 = FPostalAddresses;
            SBUtils.__Global.FreeAndNil(ref __tmp1);
            FPostalAddresses = (SBLists.ArrayList)__tmp1;
            base.Destroy();
        }

        /// <summary>
        /// Resets the base node's data first, then frees and drops every held address.
        /// </summary>
        public override void Clear()
        {
            TElTSLPostalAddressList Self = this;
            base.Clear();
            Self.ClearPostalAddresses();
        }

        /// <summary>
        /// Looks only at the address count and ignores any data held by the base node.
        /// </summary>
        public override bool IsEmpty()
        {
            bool Result;
            Result = FPostalAddresses.Count == 0;
            return Result;
        }

        /// <summary>
        /// Loads the node from DOM element.
        /// </summary>
        /// <param name="Element">Input DOM element.</param>
        /// <param name="ATSLVersion">Version of TSL used.</param>
        public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
        {
            // Lets the base class load its own part of Element before the children are scanned.
            base.LoadFromXML(Element, ATSLVersion);
            {
                TElTSLPostalAddress FPostalAddress;
                SBXMLCore.TElXMLDOMNode FNode = Element.FirstChild;
                for (; FNode != null; FNode = FNode.NextSibling)
                {
                    // Takes only element nodes (NodeType 1) whose local name is PostalAddress.
                    // Text, comments and elements with other names are skipped. The namespace is
                    // not checked, because only LocalName is compared.
                    if (((FNode.NodeType == 1) && (FNode.LocalName == "PostalAddress")))
                    {
                        FPostalAddress = new TElTSLPostalAddress();
                        // If one address fails to load, only that half-built object is freed and
                        // the exception is rethrown. Addresses loaded before it stay in the list.
                        try {
                            FPostalAddress.LoadFromXML((FNode as SBXMLCore.TElXMLDOMElement), ATSLVersion);
                            FPostalAddresses.Add(FPostalAddress);
                        }
                        catch (Exception )
                        {
                            object __tmp2 = FPostalAddress;
                            SBUtils.__Global.FreeAndNil(ref __tmp2);
                            FPostalAddress = (TElTSLPostalAddress)__tmp2;
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves object data to the XML DOM element.
        /// </summary>
        /// <param name="Document">Document to create the node with.</param>
        /// <param name="Formatter">XML formatter to use.</param>
        /// <returns>The created DOM element.</returns>
        public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
        {
            TElTSLPostalAddress FPostalAddress;
            int i;
            SBXMLCore.TElXMLDOMElement Result = base.SaveToXML(Document, Formatter);
            int __tmp3 = FPostalAddresses.Count - 1;
            i = 0;
            if (i <= __tmp3)
            {
                __tmp3++;
                do
                {
                    FPostalAddress = (FPostalAddresses[i] as TElTSLPostalAddress);
                    // Each address gets this list's TSL version before it is appended, so every
                    // child is written for the same version as its parent.
                    FPostalAddress.FTSLVersion = FTSLVersion;
                    SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, FPostalAddress, Document);
                    i = i + 1;
                } while (!(i == __tmp3));
            }
            return Result;
        }
    }

    /// <summary>
    /// This class represents a list of generic nodes that can contain either string, binary data or DOM element.
    /// </summary>
    public class TElTSLAnyTypeList : TElTSLNode
    {
        /// <summary>
        /// The list owns these items, including those passed to Add. ClearItems frees them on Clear
        /// and on Destroy.
        /// </summary>
        protected internal SBLists.ArrayList FItems;

        /// <summary>
        /// Uses the same loop as ClearPostalAddresses: an empty list skips the loop, otherwise each
        /// item is freed and its slot set to null before the list is cleared.
        /// </summary>
        protected internal void ClearItems()
        {
            int i;
            int __tmp4 = FItems.Count - 1;
            i = 0;
            if (i <= __tmp4)
            {
                __tmp4++;
                do
                {
                    (FItems[i] as TElTSLAnyType).Free();
                    FItems[i] = null;
                    i = i + 1;
                } while (!(i == __tmp4));
            }
            FItems.Clear();
        }

        protected internal int GetCount()
        {
            int Result = FItems.Count;
            return Result;
        }

        /// <summary>
        /// Valid indexes run from 0 to Count-1. With 2 items, index 2 or -1 raises EElTSLError code
        /// 741379, with the index put into the message.
        /// </summary>
        protected internal TElTSLAnyType GetItem(int Index)
        {
            TElTSLAnyTypeList Self = this;
            TElTSLAnyType Result;
            if ((Index >= 0) && (Index < Self.Count))
            {
                Result = (FItems[Index] as TElTSLAnyType);
            }
            else
            {
                throw new EElTSLError(741379, "Index out of bounds ({0}).", Index);
            }
            return Result;
        }

        /// <summary>
        /// Passes an empty XML name to the base node.
        /// </summary>
        public TElTSLAnyTypeList() : this("")
        {
        }

        /// <summary>
        /// Constructs a new instance of TElTSLAnyTypeList.
        /// </summary>
        public TElTSLAnyTypeList( string AXMLName ) : base(AXMLName)
        {
            FItems = new SBLists.ArrayList();
        }

        /// <summary>
        /// Frees the items, then the list object, and calls base.Destroy last.
        /// </summary>
        public override void Destroy()
        {
            TElTSLAnyTypeList Self = this;
            Self.ClearItems();
            object __tmp4 = FItems;
            SBUtils.__Global.FreeAndNil(ref __tmp4);
            FItems = (SBLists.ArrayList)__tmp4;
            base.Destroy();
        }

        public override void Clear()
        {
            TElTSLAnyTypeList Self = this;
            base.Clear();
            Self.ClearItems();
        }

        /// <summary>
        /// Returns True if the list is empty.
        /// </summary>
        /// <returns>True if the list is empty, False otherwise.</returns>
        public override bool IsEmpty()
        {
            bool Result;
            Result = FItems.Count == 0;
            return Result;
        }

        /// <summary>
        /// Returns the position given by ArrayList.Add, for example 0 for the first item. A null
        /// item is not stored and returns -1.
        /// </summary>
        public int Add(TElTSLAnyType Item)
        {
            int Result;
            if (Item == null)
            {
                Result = -1;
                return Result;
            }
            Result = FItems.Add(Item);
            return Result;
        }

        public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element, short ATSLVersion)
        {
            throw new EElTSLError(741378, "Not implemented");
        }

        public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
        {
            throw new EElTSLError(741378, "Not implemented");
        }

        /// <summary>
        /// Reads FItems.Count through GetCount, so it matches the range GetItem accepts.
        /// </summary>
        public int Count { get { TElTSLAnyTypeList Self = this; return Self.GetCount(); } }

        /// <summary>
        /// Exposed under the name Items. Access is read-only and goes through GetItem's bounds
        /// check.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public TElTSLAnyType this[int Index] { get { TElTSLAnyTypeList Self = this; return Self.GetItem(Index); } }
    }

}
