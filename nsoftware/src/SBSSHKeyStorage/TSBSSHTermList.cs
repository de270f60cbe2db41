/*
 * Typed list tagged as SSHTermList with items named SSHTerm; it adds no behavior, and Destroy only
 * calls the base.
 */
using System.Collections;
using SBUtils;
using SBCustomCertStorage;
using SBX509;
using SBXMLBase;
namespace SBSSHKeyStorage {
	[TSBXMLSignaturePropsList("SSHTermList", "SSHTerm")]
	public class TSBSSHTermList : TSBXMLSignatureItemListBase, IList {
		
		public TSBSSHTermList() {
		}
		
		public override void Destroy() {
			base.Destroy();
		}
	}
}
