/*
 * Abstract base for manifest XML elements that adds a modified flag, which Clear resets.
 */
using SBXMLCore;

namespace SBASiCContainer
{
	public abstract class TElOpenDocumentXMLElement : TElXMLCustomElement
	{
		protected internal bool FModified;
		public override void Clear()
		{
			base.Clear();
			FModified = false;
		}
		
		protected TElOpenDocumentXMLElement()
		{
		}
	}
}
