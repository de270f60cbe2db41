using SBUtils;
using SBXMLDefs;
using SBMIME;
using SBHashFunction;

namespace SBXMLSec {
	//   @type(TElXMLKeyInfoHMACData) This class represents the source for the HMAC algorithm.
	/// <summary>
	/// This class represents the source for the HMAC algorithm.
	/// </summary>
	public partial class TElXMLKeyInfoHMACData : TElXMLKeyInfoData {
		//   @member(Destroy)
		/// <summary>
		/// 	<para>Destroys the HMAC data source, releasing the allocated memory.</para>
		///</summary>
		public override void Destroy() {
			// FreeAndNil takes an object by reference, so the key goes through a local and the
			// nulled value is written back to FKey.
			object tmp_434 = FKey;
			SBUtils.__Global.FreeAndNil(ref tmp_434);
			FKey = (TElHMACKeyMaterial) tmp_434;
			// The key is released before the base class is torn down.
			base.Destroy();
		}

		//   @member(Key)
		/// <summary>
		///  The key used as an HMAC secret key. 
		///</summary>
		public TElHMACKeyMaterial Key {
			get {
				return FKey;
			}
		}
	}
}
