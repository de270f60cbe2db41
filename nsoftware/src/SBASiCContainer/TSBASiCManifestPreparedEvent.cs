/*
 * Gives the handler the prepared manifest as an XML DOM document.
 */
namespace SBASiCContainer
{
   	public delegate void TSBASiCManifestPreparedEvent(object Sender, SBXMLCore.TElXMLDOMDocument Manifest);
}
