/*
 * Holds SAML metadata. TElSAMLMetadata parses a stream into an XML DOM document, chooses an
 * entity-descriptor or entities-descriptor root object from the document element, and fills that
 * object from the element. Saving writes the current root object into a fresh document rather than
 * the loaded one. The instance frees the loaded document and the root object in Destroy, and it
 * frees the security handler only when constructed with OwnHandler set to true. TElSAMLEndpoint
 * simply holds a binding, a location, an index and a default flag.
 */
using System;
using System.IO;

using SBTypes;
using SBConstants;
using SBUtils;
using SBStrUtils;
using SBBaseClasses;
using SBXMLDefs;
using SBXMLParser;
using SBXMLTree;
using SBXMLA14N;
using SBX509;
using SBXMLC14N;
using SBSharedResource;
using SBX509Utils;
using SBXMLReader;
using SBXMLWriter;
using SBHashFunction;
using SBXMLEvents;
using SBXMLCore;
using SBXMLSAMLCore;
using SBXMLIO;
using SBXMLSec;
using SBXMLDSigCore;
using SBEncryptionAlgorithms;
using SBDSAKeyMessages;
using SBRSAKeyMessages;
using SBDigitalSignatureAlgorithms;
using SBStringList;
using SBRDN;
using SBGeneralNameBase;
using SBGeneralNames;
using SBPublicKeyAlgorithm;
using SBPublicKeyCertificate;
using SBDSA;
using SBDSAKeyUtils;
using SBRSA;
using SBRSAKeyUtils;
using SBPublicKeyAlgorithmIdentifier;
using SBAlgorithmIdentifier;
using SBRandom;
using SBSHA256;
using SBSHA1;
using SBMD;
using SBCustomCertStorage;
using static SBUtils.__Global;
using static SBStrUtils.__Global;

namespace SBXMLSAMLMetadata
{
	public class TElSAMLMetadata : TSBDisposableBase
	{
		private TElXMLDOMDocument FDoc;
		private TElSAMLMetadataRootElement FRootElement;
		private bool FLoaded;
		/// <summary>
		/// Decides whether Destroy frees FHandler. The Handler setter never frees a previous
		/// handler.
		/// </summary>
		private bool FOwnHandler;
		private TElSAMLSecurityHandler FHandler;

		public TElSAMLMetadata(bool OwnHandler)
		{
			FDoc = new TElXMLDOMDocument();
			FRootElement = null;
			FOwnHandler = OwnHandler;
		}
							
		/// <summary>
		/// Frees the root element whether it came from LoadFromStream or from the RootElement
		/// setter, so an object assigned through the setter becomes owned by this instance.
		/// </summary>
		public override void Destroy()
		{
			object TmpObj;
			
			if (FRootElement != null)
			{
				TmpObj = FRootElement;
				FreeAndNil(ref TmpObj);
				FRootElement = (TElSAMLMetadataRootElement)TmpObj;
			}
										
			if ((FOwnHandler) && (FHandler != null))
			{
				TmpObj = FHandler;
				FreeAndNil(ref TmpObj);
				FHandler = (TElSAMLSecurityHandler)TmpObj;
			}
	
			TmpObj = FDoc;
			FreeAndNil(ref TmpObj);
			FDoc = (TElXMLDOMDocument)TmpObj;
						
			base.Destroy();
		}
		
		/// <summary>
		/// FRootElement is replaced before LoadFromXML runs. If that call throws, the new object
		/// stays assigned, FLoaded is reset to false and the exception is rethrown.
		/// </summary>
		public void LoadFromStream(Stream Strm)
		{
			try
			{
				FDoc.LoadFromStream(Strm);
				switch (TElSAMLMetadataRootElement.DetectType(FDoc.DocumentElement))
				{
					case TSBSAMLMetaRootElementType.mdretEntityDescriptor :
						FRootElement = new TElSAMLEntityDescriptorElement();
						break;
					case TSBSAMLMetaRootElementType.mdretEntitiesDescriptor :
						FRootElement = new TElSAMLEntitiesDescriptorElement();
						break;
					default:
						throw new EElSAMLError(725009, "Invalid XML element.");
				}
				
				FRootElement.LoadFromXML(FDoc.DocumentElement);
				FLoaded = true;
			}
			catch (Exception)
			{
				FLoaded = false;
				throw;
			}
		}
		
		/// <summary>
		/// RootElement must be set, because it is dereferenced at once. The handler is pushed onto
		/// the root element before SaveToXML, and the temporary document is freed in finally even
		/// when saving fails.
		/// </summary>
		public void SaveToStream(Stream Strm)
		{
			TElXMLDOMDocument Doc = new TElXMLDOMDocument();
			object TmpObj;
			try
			{
				FRootElement.Handler = FHandler;
				Doc.AppendChild(FRootElement.SaveToXML(Doc));
				Doc.SaveToStream(Strm);					
			}
			finally
			{
				TmpObj = Doc;
				FreeAndNil(ref TmpObj);
				Doc = (TElXMLDOMDocument)TmpObj;
			}
		}
		
		public TElSAMLSecurityHandler Handler
		{
			get { return FHandler; }	
			set { FHandler = value; }
		}
		
		public TElSAMLMetadataRootElement RootElement
		{
			get { return FRootElement; }	
			set { FRootElement = value; }
		}				
	}

	public class TElSAMLEndpoint : TSBDisposableBase
	{
		private short FBinding;
		private string FLocation;
		private int FIndex;
		private bool FIsDefault;

		public TElSAMLEndpoint() 
		{
			FLocation = EmptyString;
			// A value of -1 marks an endpoint with no index set. Binding starts at 0 and IsDefault
			// at false.
			FIndex = -1;
		}
		
		public override void Destroy()
		{
			ReleaseString(ref FLocation);
			base.Destroy();
		}
		
		public short Binding 
		{
			get { return FBinding; }	
			set { FBinding = value; }
		}
		
		public string Location 
		{
			get { return FLocation; }	
			set { FLocation = value; }
		}
		
		public int _Index 
		{
			get { return FIndex; }	
			set { FIndex = value; }
		}
		
		public bool IsDefault 
		{
			get { return FIsDefault; }	
			set { FIsDefault = value; }
		}
	}
}
