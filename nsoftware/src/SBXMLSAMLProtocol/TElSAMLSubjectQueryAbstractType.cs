/*
 * Supplies the mandatory Subject part shared by SAML 2.0 subject queries on top of the request
 * base type, with the version set to "2.0". The subject element is owned here: it is made in the
 * constructor, freed and rebuilt by Clear, and freed by Destroy, so between those calls it is
 * never null. LoadFromXML requires a Subject child in the SAML assertion namespace, and SaveToXML
 * appends the subject to the element made by the base before calling DoAfterSave.
 */
using SBConstants;
using SBUtils;
using SBStrUtils;
using System.Runtime.CompilerServices;
using SBXMLCore;
using SBXMLDefs;
using SBXMLEvents;
using SBXMLUtils;
using SBXMLEnc;
using SBXMLProc;
using SBXMLSAMLCore;
using SBAsn1;
using SBX509;
using SBXSTypes;

namespace SBXMLSAMLProtocol
{
	public class TElSAMLSubjectQueryAbstractType : TElSAMLRequestAbstractType
	{
		/// <summary>
		/// Owned by this object and replaced on Clear, so a reference obtained through Subject
		/// becomes stale after Clear or Destroy.
		/// </summary>
		protected TElSAMLSubjectElement FSubject;

		private void Cleanup()
		{
			object Obj = FSubject;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FSubject = (TElSAMLSubjectElement)Obj;
		}

		public TElSAMLSubjectQueryAbstractType() : base()
		{
			FVersion = "2.0";
			FSubject = new TElSAMLSubjectElement();
		}

        public override void Destroy()
        {
            Cleanup(); 
	        base.Destroy();
        }

        public override void Clear()
        {
	        Cleanup();
	        // The new subject keeps SaveToXML and LoadFromXML working after Clear, since both use
	        // FSubject without a null check.
	        FSubject = new TElSAMLSubjectElement();
            base.Clear();
        }

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);

			TElXMLDOMElement Child = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Subject", 
				"urn:oasis:names:tc:SAML:2.0:assertion");
			// base.LoadFromXML has run Clear, which made a fresh FSubject.
			if (Child != null)
			{
				FSubject.LoadFromXML(Child);
			}
			else
				throw new EElSAMLError(725009, "Invalid XML element.");
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElXMLDOMElement Result, Child;
			Result = base.SaveToXML(Document, Formatter);

			// FSubject is created by the constructor and by Clear, so it is always present here.
			Child = FSubject.SaveToXML(Document, Formatter);
			Result.AppendChild(Child);

			// DoAfterSave runs once the Subject child is in place, but before subclasses add their
			// own attributes and children.
			DoAfterSave(Document, Result);

            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
                    "TElSAMLSubjectQueryAbstractType", "SaveToXML", "Result: " + Result.InnerXML);
            }

			return Result;
		}
		
		public  TElSAMLSubjectElement Subject 
		{
			get { return FSubject; }
		}
	}
}
