/*
 * Reads a WS-Security UsernameToken into optional child wrappers for Username, Password, Nonce and
 * Created. LoadFromXML first lets the base load the token. It then looks up each child by local
 * name, the first three in the WSS secext namespace and Created in the WSS utility namespace, and
 * creates a wrapper only when that child is found. Clear and Destroy free all four wrappers.
 */
using SBXMLCore;
using SBXMLDefs;
using SBXMLUtils;
using SBUtils;

using SBXMLSOAPCore;
using SBXMLSecurity;


namespace SBXMLWSSCore
{
	public class TElXMLWSSEUsernameToken : TElXMLWSSEBaseToken
	{
		/// <summary>
		/// On a new token, each of these four fields stays null until LoadFromXML finds the
		/// matching child element.
		/// </summary>
		protected internal TElXMLWSSETextElement FUsername;
		protected internal TElXMLWSSEPassword FPassword;
		protected internal TElXMLWSSENonce FNonce;
		protected internal TElXMLWSUDateTime FCreated;

		public TElXMLWSSEUsernameToken()
			: this("UsernameToken")
		{

		}
		
		// Public constructor
		public TElXMLWSSEUsernameToken(string AName)
			: base(AName)
		{

		}
		
		// Public destructor.
		public override void Destroy()
		{
			// Destroy frees the wrappers directly instead of calling Clear, and does so before the
			// base destructor runs.
			object Obj = FUsername;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FUsername = (TElXMLWSSETextElement)Obj;
			Obj = FPassword;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FPassword = (TElXMLWSSEPassword)Obj;
			Obj = FNonce;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FNonce = (TElXMLWSSENonce)Obj;
			Obj = FCreated;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCreated = (TElXMLWSUDateTime)Obj;
			
			base.Destroy();
		}
		
		// Clears this element.
		// Use this method to clear the element before releasing it.
		public override void Clear()
		{
			// Base state is cleared first, then each of the four child wrappers is freed.
			base.Clear();
			
			object Obj = FUsername;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FUsername = (TElXMLWSSETextElement)Obj;
			Obj = FPassword;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FPassword = (TElXMLWSSEPassword)Obj;
			Obj = FNonce;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FNonce = (TElXMLWSSENonce)Obj;
			Obj = FCreated;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCreated = (TElXMLWSUDateTime)Obj;
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			
			TElXMLDOMElement E;
			
			// FindChildElement matches on both local name and namespace, so a Username element in
			// any other namespace is not picked up.
			E = SBXMLUtils.__Global.FindChildElement(Element, "Username", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd", "");
			if (E != null)
			{
				FUsername = new TElXMLWSSETextElement("Username");
				FUsername.LoadFromXML(E);
			}
			
			E = SBXMLUtils.__Global.FindChildElement(Element, "Password", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd", "");
			if (E != null)
			{
				FPassword = new TElXMLWSSEPassword("Password");
				FPassword.LoadFromXML(E);
			}
			
			E = SBXMLUtils.__Global.FindChildElement(Element, "Nonce", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd", "");
			if (E != null)
			{
				FNonce = new TElXMLWSSENonce("Nonce");
				FNonce.LoadFromXML(E);
			}
			
			// Created is looked up in the WSS utility namespace, not the secext namespace used for
			// the other three children.
			E = SBXMLUtils.__Global.FindChildElement(Element, "Created", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd", "");
			if (E != null)
			{
				FCreated = new TElXMLWSUDateTime("Created");
				FCreated.LoadFromXML(E);
			}
		}
	}
}
