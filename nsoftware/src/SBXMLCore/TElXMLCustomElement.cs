using SBBaseClasses;

namespace SBXMLCore
{
	/// <summary>
	///  Represents a custom element with support for serialization.
	/// </summary>
	public abstract class TElXMLCustomElement : TSBDisposableBase
	{
		/// <summary>
		/// A link to the element last loaded or saved; this class does not own it.
		/// </summary>
		protected TElXMLDOMElement FXMLElement;
		public TElXMLCustomElement()
		{
			FXMLElement = null;
		}
		
		public override void Destroy()
		{
			FXMLElement = null;
			base.Destroy();
		}
		
		/// <summary>
		///  Clears the element contents.
		/// </summary>
		public virtual void Clear()
		{
			// Subclasses override this and call it first to drop the link.
			FXMLElement = null;
		}
		
		/// <summary>
		///  Saves the element contents to an XML element.
		/// </summary>
		/// <returns>
		///   The XML element with the element contents.
		/// </returns>
		/// <param name="Document">
		///   The target XML document.
		/// </param>
		public TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document)
		{
			TElXMLDOMElement
				Result;
			// Passes no formatter.
			Result = SaveToXML(Document, null);
			return Result;
		}
		
		/// <summary>
		///  Loads the element contents from an XML element.
		/// </summary>
		/// <param name="Element">
		///   The source XML element.
		/// </param>
		public abstract void LoadFromXML(TElXMLDOMElement Element);
		
		/// <summary>
		///  Saves the element contents to an XML element.
		/// </summary>
		/// <returns>
		///   The XML element with the element contents.
		/// </returns>
		/// <param name="Document">
		///   The target XML document.
		/// </param>
		/// <param name="Formatter">
		///   The XML output formatter.
		/// </param>
		public abstract TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter);
		
		/// <summary>
		///  Points to the XML element used to hold the element contents.
		/// </summary>
		public TElXMLDOMElement XMLElement
		{
			get { return FXMLElement; }
			set { FXMLElement = value; }
		}
	}
}
