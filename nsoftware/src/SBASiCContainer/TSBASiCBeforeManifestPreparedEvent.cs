/*
 * Gives the handler the manifest object before preparation.
 */
namespace SBASiCContainer
{
   	public delegate void TSBASiCBeforeManifestPreparedEvent(object Sender, TElOpenDocumentXMLManifest Manifest);
}
