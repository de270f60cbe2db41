/*
 * Orders XML DOM elements by ascending RelativeIndex, as a non-generic comparer for sorting.
 */
using System.Collections;

namespace SBXMLAdESIntf {
	internal class TXMLElementSortByRelativeIndex : IComparer {

		public int Compare (object X, object Y) {
			// The difference gives the sign, e.g. indexes 2 and 5 give -3, so X sorts first.
			int ret = (X as SBXMLCore.TElXMLDOMElement).RelativeIndex - (Y as SBXMLCore.TElXMLDOMElement).RelativeIndex;
			return ret;
		}
	}
}
