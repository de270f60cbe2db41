/*
 * Typed list tagged as WebDAVListEntryList with items named WebDAVListEntry; it adds no behavior,
 * and Destroy only calls the base.
 */
using System.Collections;
using SBUtils;
using SBXMLBase;
namespace SBWebDAVStorage {
	[TSBXMLSignaturePropsList("WebDAVListEntryList", "WebDAVListEntry")]
	public class TSBWebDAVListEntryList : TSBXMLSignatureItemListBase, IList {
		
		public TSBWebDAVListEntryList() {
		}
		
		public override void Destroy() {
			base.Destroy();
		}
	}
}
