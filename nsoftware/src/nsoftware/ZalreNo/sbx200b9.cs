using System.Collections;
using SBCustomCertStorage;
using SBHashTable;
using SBKMIPBase;
using SBKMIPBuiltInServer;
using SBKMIPCommon;
using SBKMIPMessage;
using SBKMIPMessageEncoding;
using SBKMIPMessageJSONEncoding;
using SBKMIPMessageXMLEncoding;
using SBKMIPServerTransports;
using SBKMIPSimpleServer;
using SBPKCS10;
using SBPublicKeyCrypto;
using SBStrUtils;
using SBUtils;
using SBX509;
using SBX509Ex;
using SBX509Ext;

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Represents a list of KMIP objects
	/// </summary>
	[sbx200hq("KMIPObjectList", "KMIPObject")]
	public class sbx200b9 : sbx200hv, System.Collections.IList {
		/// <summary>
		/// Destroys the object and releases the allocated memory
		/// </summary>
		public override void a9() {
			base.a9();
		}
		/// <summary>
		/// Creates a new list of KMIP objects
		/// </summary>
		public sbx200b9() {
		}
	}
}
