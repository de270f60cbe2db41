/*
 * Wraps a library XML signature reference and exposes its transform chain as simple properties. It
 * also holds small value types for namespaces and key info items, and the attribute classes that
 * tag them. Boolean and string setters on TSBXMLReference edit the chain in place by inserting,
 * retyping or deleting transforms. Getters read the chain back and fall back to stored strings
 * when no matching transform exists. Namespace and XPath filter settings stay as strings until
 * ApplyTransform runs and turns them into namespace maps and filter items on transforms already in
 * the chain. AddTransform keeps XPath, XPath filter and enveloped transforms ahead of every other
 * kind.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using SBX509;
using SBUtils;
using SBConstants;
namespace SBXMLBase {
	/// <summary>
	/// Owns one library reference object in FReference from construction until Destroy. Each
	/// transform-related getter and setter scans FReference.TransformChain on every call rather
	/// than caching positions.
	/// </summary>
	[TSBXMLSignaturePropsClass("XMLReference", 1793, "")]
	public class TSBXMLReference : TSBXMLSignatureItemBase {
		
		/// <summary>
		/// These are the CanonicalizationMethod values for which SetInclusiveNamespacesPrefix
		/// accepts a prefix list. When it has to create a transform to carry a list, it uses 3.
		/// </summary>
		private const short ExclusiveCanonicalization = 3;
		private const short ExclusiveCanonicalizationWithComments = 4;
		/// <summary>
		/// Digest method code that the constructor sets on every new reference.
		/// </summary>
		private const int DefaultDigestMethod = 3;
		/// <summary>
		/// Codes stored in an XPath filter item's Filter. SetupXPathFilter maps the words
		/// intersect, subtract and union to them, and GetXPathFilterOperation maps them back,
		/// reporting any other code as union.
		/// </summary>
		private const int FilterIntersect = 1;
		private const int FilterSubtract = 2;
		private const int FilterUnion = 4;
		/// <summary>
		/// Error code passed to RaiseError for a rejected digest name and for a prefix list on a
		/// canonicalization method that cannot take one.
		/// </summary>
		private const int XMLErrorCode = 1048580;
		
		protected SBXMLSec.TElXMLReference FReference;
		/// <summary>
		/// Fallback strings that the getters return when the chain holds no matching transform.
		/// FNamespaces, FXPathFilter, FXPathFilterOperation and FXPathFilterNamespaces are also the
		/// inputs that ApplyTransform reads.
		/// </summary>
		protected string FXPath;
		protected string FNamespaces;
		protected string FXPathFilter;
		protected string FXPathFilterOperation;
		protected string FXPathFilterNamespaces;
		protected string FXPathFilter2Intersect;
		protected string FXPathFilter2Namespaces;
		protected bool FResolveBase64;
		
		/// <summary>
		/// Releases the reference held so far before replacing it. AValue must not be null, because
		/// Clone is called on it.
		/// </summary>
		protected internal void SetReference(SBXMLSec.TElXMLReference AValue) {
			if (FReference != null) {
				Object tmpIntf = FReference;
				SBUtils.Unit.ReleaseIntfRef(ref tmpIntf);
				FReference = (SBXMLSec.TElXMLReference)tmpIntf;
			}
			FReference = AValue.Clone();
		}
		
		public override void Assign(TSBXMLSignatureItemBase AValue) {
			// When the source is another item type, RaiseIncompatibleTypes is reached before any
			// field is read.
			if (!(AValue is TSBXMLReference)) {
				SBUtils.Unit.RaiseIncompatibleTypes();
			}
			// The reference goes through SetReference, so this item's old reference is released
			// and it holds the Clone of the source's object. The strings and the flag are copied
			// as plain values.
			SetReference((AValue as TSBXMLReference).Reference);
			FXPath = ((AValue as TSBXMLReference).FXPath);
			FNamespaces = ((AValue as TSBXMLReference).FNamespaces);
			FXPathFilter = ((AValue as TSBXMLReference).FXPathFilter);
			FXPathFilterOperation = ((AValue as TSBXMLReference).FXPathFilterOperation);
			FXPathFilterNamespaces = ((AValue as TSBXMLReference).FXPathFilterNamespaces);
			FXPathFilter2Intersect = ((AValue as TSBXMLReference).FXPathFilter2Intersect);
			FXPathFilter2Namespaces = ((AValue as TSBXMLReference).FXPathFilter2Namespaces);
			FResolveBase64 = ((AValue as TSBXMLReference).FResolveBase64);
		}
		
		public override TSBXMLSignatureItemBase CreateInstance() {
			TSBXMLSignatureItemBase result = new TSBXMLReference();
			return result;
		}
		
		public string GetID() {
			string result = FReference.ID;
			return result;
		}
		
		public void SetID(string AValue) {
			FReference.ID = AValue;
		}
		
		public string GetURI() {
			string result = FReference.URI;
			return result;
		}
		
		public void SetURI(string AValue) {
			FReference.URI = AValue;
		}
		
		public string GetDigestMethod() {
			// Two-step mapping: the library digest code becomes a hash algorithm, and the hash
			// algorithm becomes the algorithm string.
			string result = TSBXMLSignatureConverter.HashAlgorithmToAlgorithmString(SBXMLSec.__Global.DigestMethodToHashAlgorithm(FReference.DigestMethod));
			return result;
		}
		
		public void SetDigestMethod(string AValue) {
			// Any exception from either conversion or the assignment is replaced by a single
			// RaiseError call with XMLErrorCode, and the original exception is discarded.
			try {
				FReference.DigestMethod = SBXMLSec.__Global.HashAlgorithmToDigestMethod(TSBXMLSignatureConverter.AlgorithmStringToHashAlgorithm(AValue));
			} catch (Exception) {
				SBUtils.Unit.RaiseError(XMLErrorCode, "Unsupported hash algorithm");
			}
		}
		
		public byte[] GetDigestValue() {
			byte[] result = FReference.DigestValue;
			return result;
		}
		
		public void SetDigestValue(byte[] AValue) {
			FReference.DigestValue = SBUtils.__Global.CloneArray(AValue);
		}
		
		public string GetRefType() {
			string result = FReference.RefType;
			return result;
		}
		
		public void SetRefType(string AValue) {
			FReference.RefType = AValue;
		}
		
		public bool GetHasURI() {
			bool result = FReference.HasURI;
			return result;
		}
		
		public void SetHasURI(bool AValue) {
			FReference.HasURI = AValue;
		}
		
		public byte[] GetURIData() {
			byte[] result = FReference.URIData;
			return result;
		}
		
		public void SetURIData(byte[] AValue) {
			FReference.URIData = SBUtils.__Global.CloneArray(AValue);
		}
		
		/// <summary>
		/// Scans from the end, so when there are several C14N transforms the last one decides. A
		/// chain without one yields 0.
		/// </summary>
		public int GetCanonicalization() {
			int result = 0;
			SBXMLTransform.TElXMLTransform transform;
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLC14NTransform) {
					result = SBXMLSignatureConverter.ResolveC14NMethodToCanonicalizationMethod((transform as SBXMLTransform.TElXMLC14NTransform).CanonicalizationMethod);
					return result;
				}
			}
			result = 0;
			return result;
		}
		
		/// <summary>
		/// Zero means no canonicalization. A nonzero value retypes the last C14N transform in place
		/// and returns at once. A zero value deletes every C14N transform.
		/// </summary>
		public void SetCanonicalization([TSBXMLSignaturePropsMethodCanonicalization("XMLCanonicalizationMethod")] int AValue) {
			SBXMLTransform.TElXMLTransform transform;
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLC14NTransform) {
					if (AValue != 0) {
						(transform as SBXMLTransform.TElXMLC14NTransform).CanonicalizationMethod = SBXMLSignatureConverter.ResolveCanonicalizationMethodToC14NMethod(AValue);
						return ;
					} else {
						// Backward iteration keeps the indices of unvisited transforms valid after
						// this Delete, so with AValue 0 every C14N transform is removed, not just
						// one.
						FReference.TransformChain.Delete(I);
					}
				}
			}
			if (AValue != 0) {
				// Reached only when no C14N transform existed. C14N is outside AddTransform's
				// front group, so the new transform is appended after all existing ones.
				AddTransform(new SBXMLTransform.TElXMLC14NTransform(SBXMLSignatureConverter.ResolveCanonicalizationMethodToC14NMethod(AValue)));
			}
		}
		
		/// <summary>
		/// Reads the prefix list of the last C14N transform only, and returns an empty string when
		/// the chain has none.
		/// </summary>
		public string GetInclusiveNamespacesPrefix() {
			string result = "";
			SBXMLTransform.TElXMLTransform transform;
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLC14NTransform) {
					result = (transform as SBXMLTransform.TElXMLC14NTransform).InclusiveNamespacesPrefixList;
					return result;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Only the last C14N transform is considered, and the method returns right after handling
		/// it.
		/// </summary>
		public void SetInclusiveNamespacesPrefix(string AValue) {
			SBXMLTransform.TElXMLTransform transform;
			SBXMLTransform.TElXMLC14NTransform tr;
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLC14NTransform) {
					tr = (transform as SBXMLTransform.TElXMLC14NTransform);
					// Only methods 3 and 4 take a prefix list. For any other method a non-empty
					// value raises an error, while an empty value is accepted and changes nothing.
					if ((tr.CanonicalizationMethod == ExclusiveCanonicalization) || (tr.CanonicalizationMethod == ExclusiveCanonicalizationWithComments)) {
						tr.InclusiveNamespacesPrefixList = AValue;
					} else if (!SBUtils.Unit.IsStringEmpty(AValue)) {
						SBUtils.Unit.RaiseError(XMLErrorCode, "Canonicalization method doesn't support InclusiveNamespaces PrefixList.");
					}
					return;
				}
			}
			// With no C14N transform, a non-empty value creates one with method 3 that carries the
			// list, appended at the chain's end. For example, "ds xs" on an empty chain gives one
			// transform with method 3 and list "ds xs".
			if (!SBUtils.Unit.IsStringEmpty(AValue)) {
				tr = new SBXMLTransform.TElXMLC14NTransform(ExclusiveCanonicalization);
				tr.InclusiveNamespacesPrefixList = AValue;
				AddTransform(tr);
			}
		}
		
		/// <summary>
		/// True if an enveloped-signature transform is present anywhere in the chain.
		/// </summary>
		public bool GetEnveloped() {
			bool result = false;
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				if (FReference.TransformChain[I] is SBXMLTransform.TElXMLEnvelopedSignatureTransform) {
					result = true;
					return result;
				}
			}
			result = false;
			return result;
		}
		
		/// <summary>
		/// Setting true keeps an existing enveloped transform and adds one only if none exists.
		/// Setting false deletes every one, walking backward so that Delete does not skip entries.
		/// </summary>
		public void SetEnveloped(bool AValue) {
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				if (FReference.TransformChain[I] is SBXMLTransform.TElXMLEnvelopedSignatureTransform) {
					if (AValue == true) {
						return ;
					} else {
						FReference.TransformChain.Delete(I);
					}
				}
			}
			if (AValue == false) {
				return ;
			}
			// AddTransform places this before the first transform outside the XPath, XPath filter
			// and enveloped group.
			AddTransform(new SBXMLTransform.TElXMLEnvelopedSignatureTransform());
		}
		
		public bool GetBase64Decoding() {
			bool result = false;
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				if (FReference.TransformChain[I] is SBXMLTransform.TElXMLBase64Transform) {
					result = true;
					return result;
				}
			}
			result = false;
			return result;
		}
		
		/// <summary>
		/// Follows the same keep-or-add and delete-all pattern as SetEnveloped. The base64
		/// transform is not in AddTransform's front group, so a new one goes to the end of the
		/// chain.
		/// </summary>
		public void SetBase64Decoding(bool AValue) {
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				if (FReference.TransformChain[I] is SBXMLTransform.TElXMLBase64Transform) {
					if (AValue == true) {
						return ;
					} else {
						FReference.TransformChain.Delete(I);
					}
				}
			}
			if (AValue == false) {
				return ;
			}
			AddTransform(new SBXMLTransform.TElXMLBase64Transform());
		}
		
		public bool GetXPath() {
			bool result = false;
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				if (FReference.TransformChain[I] is SBXMLTransform.TElXMLXPathTransform) {
					result = true;
					return result;
				}
			}
			result = false;
			return result;
		}
		
		/// <summary>
		/// Follows the same keep-or-add and delete-all pattern, for XPath transforms.
		/// </summary>
		public void SetXPath(bool AValue) {
			SBXMLTransform.TElXMLXPathTransform transform;
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				if (FReference.TransformChain[I] is SBXMLTransform.TElXMLXPathTransform) {
					if (AValue == true) {
						return ;
					} else {
						FReference.TransformChain.Delete(I);
					}
				}
			}
			if (AValue == false) {
				return ;
			}
			transform = new SBXMLTransform.TElXMLXPathTransform();
			// No XPath transform exists at this point, so GetXPathValue returns FXPath. An
			// expression set earlier through SetXPathValue is therefore carried into the new
			// transform.
			transform.XPath = GetXPathValue();
			AddTransform(transform);
		}
		
		/// <summary>
		/// Uses the first XPath transform in chain order. FXPath is returned only when there is
		/// none.
		/// </summary>
		public string GetXPathValue() {
			string result;
			SBXMLTransform.TElXMLTransform transform;
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLXPathTransform) {
					result = (transform as SBXMLTransform.TElXMLXPathTransform).XPath;
					return result;
				}
			}
			result = FXPath;
			return result;
		}
		
		/// <summary>
		/// FXPath is updated even when a transform is found, so the value survives if the XPath
		/// transform is later removed and added again. Only the first XPath transform is changed.
		/// </summary>
		public void SetXPathValue(string AValue) {
			FXPath = AValue;
			SBXMLTransform.TElXMLTransform transform;
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLXPathTransform) {
					(transform as SBXMLTransform.TElXMLXPathTransform).XPath = AValue;
					return ;
				}
			}
		}
		
		/// <summary>
		/// Builds a space-separated list from the first XPath transform's namespace map, skipping
		/// empty and "xml" entries. count tracks skipped entries, so a space is written only after
		/// something has already been written: entries "", "ds", "xml", "xs" give "ds xs". An empty
		/// result falls back to FNamespaces.
		/// </summary>
		public string GetNamespaces() {
			string result;
			SBXMLTransform.TElXMLTransform transform;
			SBXMLCore.TElXMLNamespaceMap map;
			int I, K, count;
			string resStr = "";
			for (I = 0; I < FReference.TransformChain.Count; I++) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLXPathTransform) {
					map = (transform as SBXMLTransform.TElXMLXPathTransform).NamespaceMap;
					count = 0;
					for (K = 0; K < map.Count; K++) {
						if ((SBStrUtils.__Global.StringIsEmpty(map[K])) || (map[K] == "xml")) {
							count++;
						} else {
							if (K > count) {
								resStr += " ";
							}
							resStr += map[K];
						}
					}
					// Only the first XPath transform is read.
					break;
				}
			}
			if (resStr.Length == 0) {
				resStr = FNamespaces;
			}
			result = resStr;
			return result;
		}
		
		/// <summary>
		/// Only stores the string. It reaches a transform's namespace map when ApplyTransform runs.
		/// </summary>
		public void SetNamespaces(string AValue) {
			FNamespaces = AValue;
		}
		
		/// <summary>
		/// True if any XPath filter transform is present.
		/// </summary>
		public bool GetXPathFilter() {
			bool result = false;
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				if (FReference.TransformChain[I] is SBXMLTransform.TElXMLXPathFilter2Transform) {
					result = true;
					return result;
				}
			}
			result = false;
			return result;
		}
		
		/// <summary>
		/// Follows the keep-or-add and delete-all pattern of SetEnveloped. Filter items are added
		/// to a new transform by ApplyTransform, not here.
		/// </summary>
		public void SetXPathFilter(bool AValue) {
			for (int I = FReference.TransformChain.Count - 1; I >= 0; I--) {
				if (FReference.TransformChain[I] is SBXMLTransform.TElXMLXPathFilter2Transform) {
					if (AValue == true) {
						return ;
					} else {
						FReference.TransformChain.Delete(I);
					}
				}
			}
			if (AValue == false) {
				return ;
			}
			AddTransform(new SBXMLTransform.TElXMLXPathFilter2Transform());
		}
		
		/// <summary>
		/// Within each filter transform, joins the items' XPath strings with commas. Unlike the
		/// namespace getter, it does not stop at the first filter transform. An empty result falls
		/// back to FXPathFilter.
		/// </summary>
		public string GetXPathFilterValue() {
			string result;
			SBXMLTransform.TElXMLTransform transform;
			SBXMLTransform.TElXMLXPathFilter2Transform filter2;
			SBXMLTransform.TElXMLXPathFilterItem item;
			string resStr = "";
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLXPathFilter2Transform) {
					filter2 = (transform as SBXMLTransform.TElXMLXPathFilter2Transform);
					for (int J = 0; J < filter2.Count; J++) {
						item = filter2[J];
						if (J > 0) {
							resStr += ",";
						}
						resStr += item.XPath;
					}
				}
			}
			if (SBStrUtils.__Global.StringIsEmpty(resStr)) {
				resStr = FXPathFilter;
			}
			result = resStr;
			return result;
		}
		
		/// <summary>
		/// Stores the comma-separated paths that SetupXPathFilter splits. The chain is not touched
		/// here.
		/// </summary>
		public void SetXPathFilterValue(string AValue) {
			FXPathFilter = AValue;
		}
		
		/// <summary>
		/// Reports each item's Filter code as a word, comma-separated in item order, and codes
		/// other than 1 and 2 read as union. For example, items with codes 2 and 4 give
		/// "subtract,union".
		/// </summary>
		public string GetXPathFilterOperation() {
			string result;
			SBXMLTransform.TElXMLTransform transform;
			SBXMLTransform.TElXMLXPathFilter2Transform filter2;
			SBXMLTransform.TElXMLXPathFilterItem item;
			string resStr = "";
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLXPathFilter2Transform) {
					filter2 = (transform as SBXMLTransform.TElXMLXPathFilter2Transform);
					for (int J = 0; J < filter2.Count; J++) {
						item = filter2[J];
						if (J > 0) {
							resStr += ",";
						}
						if (item.Filter == FilterIntersect) {
							resStr += "intersect";
						} else if (item.Filter == FilterSubtract) {
							resStr += "subtract";
						} else {
							resStr += "union";
						}
					}
				}
			}
			if (SBStrUtils.__Global.StringIsEmpty(resStr)) {
				resStr = FXPathFilterOperation;
			}
			result = resStr;
			return result;
		}
		
		public void SetXPathFilterOperation(string AValue) {
			FXPathFilterOperation = AValue;
		}
		
		/// <summary>
		/// Reads only the first filter transform. Items are separated by commas, and each item's
		/// prefixes by spaces, skipping empty and "xml" entries as GetNamespaces does. Items with
		/// maps "ds" and "", "xs" give "ds,xs".
		/// </summary>
		public string GetXPathFilterNamespaces() {
			string result;
			SBXMLTransform.TElXMLTransform transform;
			SBXMLTransform.TElXMLXPathFilter2Transform filter2;
			SBXMLTransform.TElXMLXPathFilterItem item;
			int K, count;
			string resStr = "";
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLXPathFilter2Transform) {
					filter2 = (transform as SBXMLTransform.TElXMLXPathFilter2Transform);
					for (int J = 0; J < filter2.Count; J++) {
						if (J > 0) {
							resStr += ",";
						}
						item = filter2[J];
						count = 0;
						for (K = 0; K < item.NamespaceMap.Count; K++) {
							if ((SBStrUtils.__Global.StringIsEmpty(item.NamespaceMap[K])) || (item.NamespaceMap[K] == "xml")) {
								count++;
							} else {
								if (K > count) {
									resStr += " ";
								}
								resStr += item.NamespaceMap[K];
							}
						}
					}
					break;
				}
			}
			if (SBStrUtils.__Global.StringIsEmpty(resStr)) {
				resStr = FXPathFilterNamespaces;
			}
			result = resStr;
			return result;
		}
		
		public void SetXPathFilterNamespaces(string AValue) {
			FXPathFilterNamespaces = AValue;
		}
		
		/// <summary>
		/// FXPathFilter2Intersect and FXPathFilter2Namespaces are plain stored strings, and nothing
		/// shown here reads them into the chain.
		/// </summary>
		public string GetXPathFilter2Intersect() {
			string result = FXPathFilter2Intersect;
			return result;
		}
		
		public void SetXPathFilter2Intersect(string AValue) {
			FXPathFilter2Intersect = AValue;
		}
		
		public string GetXPathFilter2Namespaces() {
			string result = FXPathFilter2Namespaces;
			return result;
		}
		
		public void SetXPathFilter2Namespaces(string AValue) {
			FXPathFilter2Namespaces = AValue;
		}
		
		/// <summary>
		/// Plain stored flag that Assign copies. No method here reads it to change the chain.
		/// </summary>
		public bool GetResolveBase64() {
			bool result = FResolveBase64;
			return result;
		}
		
		public void SetResolveBase64(bool AValue) {
			FResolveBase64 = AValue;
		}
		
		/// <summary>
		/// Transforms other than XPath, XPath filter and enveloped are appended. Those three kinds
		/// are inserted before the first transform of any other kind, which keeps them grouped at
		/// the front. For example, chain [C14N] plus an enveloped transform becomes [enveloped,
		/// C14N], and adding an XPath transform then gives [enveloped, XPath, C14N].
		/// </summary>
		public void AddTransform(SBXMLTransform.TElXMLTransform ATransform) {
			if ((!(ATransform is SBXMLTransform.TElXMLXPathFilter2Transform)) && (!(ATransform is SBXMLTransform.TElXMLXPathTransform)) && (!(ATransform is SBXMLTransform.TElXMLEnvelopedSignatureTransform))) {
				FReference.TransformChain.Add(ATransform);
				return ;
			}
			SBXMLTransform.TElXMLTransform transform;
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				transform = FReference.TransformChain[I];
				if ((!(transform is SBXMLTransform.TElXMLXPathFilter2Transform)) && (!(transform is SBXMLTransform.TElXMLXPathTransform)) && (!(transform is SBXMLTransform.TElXMLEnvelopedSignatureTransform))) {
					FReference.TransformChain.Insert(I, ATransform);
					return ;
				}
			}
			// Reached when the chain is empty or holds only front-group transforms.
			FReference.TransformChain.Add(ATransform);
		}
		
		/// <summary>
		/// Walks the whole chain once. Each XPath transform's namespace map is rebuilt from
		/// FNamespaces, and each XPath filter transform gets items built from the three filter
		/// strings. Other transforms are left alone, so strings given to the setters take effect
		/// only after this call.
		/// </summary>
		public void ApplyTransform(TSBXMLTransformMethod AProcessor) {
			ApplyTransformContext context = new ApplyTransformContext();
			context.Processor = AProcessor;
			context.Owner = this;
			SBXMLTransform.TElXMLTransform transform;
			for (int I = 0; I < FReference.TransformChain.Count; I++) {
				transform = FReference.TransformChain[I];
				if (transform is SBXMLTransform.TElXMLXPathTransform) {
					// SetupNamespaces clears the map first, so repeated calls replace the map's
					// contents rather than add to them.
					SetupNamespaces(ref context, (transform as SBXMLTransform.TElXMLXPathTransform).NamespaceMap, FNamespaces);
				} else if (transform is SBXMLTransform.TElXMLXPathFilter2Transform) {
					// Filter items are appended without removing existing ones, so a second call
					// to ApplyTransform adds another set.
					SetupXPathFilter(ref context, transform as SBXMLTransform.TElXMLXPathFilter2Transform);
				}
			}
		}
		
		/// <summary>
		/// Every string field starts as an empty string, so the getters' fallbacks return "" rather
		/// than null on a fresh item.
		/// </summary>
		public TSBXMLReference() {
			FReference = new SBXMLSec.TElXMLReference();
			FReference.DigestMethod = DefaultDigestMethod;
			FXPath = "";
			FNamespaces = "";
			FXPathFilter = "";
			FXPathFilterOperation = "";
			FXPathFilterNamespaces = "";
			FXPathFilter2Intersect = "";
			FXPathFilter2Namespaces = "";
			FResolveBase64 = false;
		}
		
		[TSBXMLSignaturePropsMethodCreate("", true)]
		public TSBXMLReference(string AID) : this() {
			FReference.ID = AID;
		}
		
		[TSBXMLSignaturePropsMethodCreate("", true)]
		public TSBXMLReference(string AID, string AURI) : this(AID) {
			FReference.URI = AURI;
		}
		
		/// <summary>
		/// Releases the owned reference before the base cleanup.
		/// </summary>
		public override void Destroy() {
			Object tmpIntf = FReference;
			SBUtils.Unit.ReleaseIntfRef(ref tmpIntf);
			FReference = (SBXMLSec.TElXMLReference)tmpIntf;
			base.Destroy();
		}
		
		/// <summary>
		/// URI, DigestMethod and Canonicalization are write-only here. Reading goes through GetURI,
		/// GetDigestMethod and GetCanonicalization.
		/// </summary>
		public string URI {
			set { SetURI(value); }
		}
		
		public string DigestMethod {
			set { SetDigestMethod(value); }
		}
		
		public byte[] URIData {
			get { return GetURIData(); }
			set { SetURIData(value); }
		}
		
		public string XPathValue {
			get { return GetXPathValue(); }
		}
		
		public int Canonicalization {
			set { SetCanonicalization(value); }
		}
		
		public string XPathFilter2Intersect {
			get { return GetXPathFilter2Intersect(); }
			set { SetXPathFilter2Intersect(value); }
		}
		
		public string XPathFilter2Namespaces {
			get { return GetXPathFilter2Namespaces(); }
			set { SetXPathFilter2Namespaces(value); }
		}
		
		public bool ResolveBase64 {
			get { return GetResolveBase64(); }
			set { SetResolveBase64(value); }
		}
		
		/// <summary>
		/// Returns the owned object itself, so any changes made through it, including to its
		/// transform chain, are seen by this item.
		/// </summary>
		public SBXMLSec.TElXMLReference Reference {
			get { return FReference; }
		}
		
		/// <summary>
		/// Clears AMap, then for each space-separated prefix in ANamespaces looks up its URI in the
		/// processor's default namespace map and adds the pair. Blank entries, and prefixes the
		/// default map does not resolve, are dropped without error. With no prefixes the map is
		/// left empty.
		/// </summary>
		private static void SetupNamespaces(ref ApplyTransformContext AContext, SBXMLCore.TElXMLNamespaceMap AMap, string ANamespaces) {
			AMap.Clear();
			string[] nsrefs = SBStrUtils.__Global.StringSplit(ANamespaces, ' ', true);
			if ((nsrefs == null) || (nsrefs.Length == 0)) {
				return ;
			}
			// Released in the finally block, even if a lookup or an add throws.
			SBXMLCore.TElXMLNamespaceMap map = SBXMLSignatureConverter.GetDefaultNamespaceMap(AContext.Processor);
			try {
				string nsref, nsval;
				for (int I = 0; I < nsrefs.Length; I++) {
					nsref = SBStrUtils.__Global.StringTrim(nsrefs[I]);
					if (SBUtils.Unit.IsStringEmpty(nsref)) {
						continue;
					}
					nsval = map.FindNamespace(nsref);
					if (!SBUtils.Unit.IsStringEmpty(nsval)) {
						AMap.AddNamespace(nsref, nsval);
					}
				}
			} finally {
				Object tmpIntf = map;
				SBUtils.Unit.ReleaseIntfRef(ref tmpIntf);
				map = (SBXMLCore.TElXMLNamespaceMap)tmpIntf;
			}
		}
		
		/// <summary>
		/// Pairs the comma-separated paths, operations and namespace lists by position, and handles
		/// only as many entries as both paths and operations have. For example, paths "//a,//b"
		/// with operations "intersect" yield one item for //a, and //b is dropped.
		/// </summary>
		private static void SetupXPathFilter(ref ApplyTransformContext AContext, SBXMLTransform.TElXMLXPathFilter2Transform AFilter2) {
			string[] operations = SBStrUtils.__Global.StringSplit(AContext.Owner.FXPathFilterOperation, ',', false);
			string[] paths = SBStrUtils.__Global.StringSplit(AContext.Owner.FXPathFilter, ',', false);
			string[] nsrefs = SBStrUtils.__Global.StringSplit(AContext.Owner.FXPathFilterNamespaces, ',', false);
			int operationCount = (operations != null) ? operations.Length : 0;
			int nsrefCount = (nsrefs != null) ? nsrefs.Length : 0;
			int maxNum = (paths != null) ? paths.Length : 0;
			if (maxNum > operationCount) {
				maxNum = operationCount;
			}
			SBXMLTransform.TElXMLXPathFilterItem item;
			string path;
			for (int I = 0; I < maxNum; I++) {
				path = SBStrUtils.__Global.StringTrim(paths[I]);
				// A blank path is skipped, but its index still uses up the matching operation and
				// namespace entry.
				if (SBStrUtils.__Global.StringIsEmpty(path)) {
					continue;
				}
				item = new SBXMLTransform.TElXMLXPathFilterItem();
				AFilter2.Add(item);
				item.XPath = path;
				// An operation word that matches none of the three leaves Filter as this code
				// found it.
				string oper = SBStrUtils.__Global.StringTrim(operations[I]);
				if (SBStrUtils.__Global.StringEquals(oper, "intersect", true)) {
					item.Filter = FilterIntersect;
				} else if (SBStrUtils.__Global.StringEquals(oper, "subtract", true)) {
					item.Filter = FilterSubtract;
				} else if (SBStrUtils.__Global.StringEquals(oper, "union", true)) {
					item.Filter = FilterUnion;
				}
				// Namespaces are optional per item. A shorter namespace list leaves the maps of
				// later items untouched.
				if (I < nsrefCount) {
					SetupNamespaces(ref AContext, item.NamespaceMap, nsrefs[I]);
				}
			}
			// Fallback for when the filter still has no items, counting any that were present
			// before this call. The whole trimmed FXPathFilter string becomes one item, with no
			// operation set and the first namespace entry, if there is one.
			if (AFilter2.Count == 0) {
				path = SBStrUtils.__Global.StringTrim(AContext.Owner.FXPathFilter);
				if (!SBStrUtils.__Global.StringIsEmpty(path)) {
					item = new SBXMLTransform.TElXMLXPathFilterItem();
					AFilter2.Add(item);
					item.XPath = path;
					if (nsrefCount > 0) {
						SetupNamespaces(ref AContext, item.NamespaceMap, nsrefs[0]);
					}
				}
			}
		}
		
		/// <summary>
		/// Carries the processor and the owning reference, so the static helpers can reach the
		/// owner's filter strings.
		/// </summary>
		private struct ApplyTransformContext {
			public TSBXMLTransformMethod Processor;
			public TSBXMLReference Owner;
		}
	}
	
	/// <summary>
	/// Holds one prefix and namespace string pair in public fields. Assign copies both from another
	/// TSBXMLNamespace, after the same type check used by TSBXMLReference.
	/// </summary>
	[TSBXMLSignaturePropsClass("XMLNamespace", 1799, "")]
	public class TSBXMLNamespace : TSBXMLSignatureItemBase {
		
		public string FPrefix;
		public string FNamespace;
		
		public override TSBXMLSignatureItemBase CreateInstance() {
			TSBXMLSignatureItemBase result = new TSBXMLNamespace();
			return result;
		}
		
		public override void Assign(TSBXMLSignatureItemBase AValue) {
			if (!(AValue is TSBXMLNamespace)) {
				SBUtils.Unit.RaiseIncompatibleTypes();
			}
			SetPrefix((AValue as TSBXMLNamespace).Prefix);
			SetNamespace((AValue as TSBXMLNamespace).Namespace);
		}
		
		public string GetPrefix() {
			string result = FPrefix;
			return result;
		}
		
		public void SetPrefix(string AValue) {
			FPrefix = AValue;
		}
		
		public string GetNamespace() {
			string result = FNamespace;
			return result;
		}
		
		public void SetNamespace(string AValue) {
			FNamespace = AValue;
		}
		
		public TSBXMLNamespace() {
			FPrefix = "";
			FNamespace = "";
		}
		
		/// <summary>
		/// Stores the arguments as given, with no null check. The parameterless form starts both
		/// fields at "".
		/// </summary>
		public TSBXMLNamespace(string APrefix, string ANamespace) {
			FPrefix = APrefix;
			FNamespace = ANamespace;
		}
		
		/// <summary>
		/// Both properties are read-only. Changes go through SetPrefix and SetNamespace or through
		/// the public fields.
		/// </summary>
		public string Prefix {
			get { return GetPrefix(); }
		}
		
		public string Namespace {
			get { return GetNamespace(); }
		}
	}
	
	/// <summary>
	/// Holds a name, a key type string and two byte arrays. Both the setters and Assign pass the
	/// byte arrays through AssignVariantFromVariant before storing them.
	/// </summary>
	[TSBXMLSignaturePropsClass("XMLKeyInfoItem", 1802, "")]
	public class TSBXMLKeyInfoItem : TSBXMLSignatureItemBase {
		
		public string FName;
		public byte[] FValue;
		public string FType;
		public byte[] FAddData;
		
		public override TSBXMLSignatureItemBase CreateInstance() {
			TSBXMLSignatureItemBase result = new TSBXMLKeyInfoItem();
			return result;
		}
		
		public override void Assign(TSBXMLSignatureItemBase AValue) {
			if (!(AValue is TSBXMLKeyInfoItem)) {
				SBUtils.Unit.RaiseIncompatibleTypes();
			}
			SetName((AValue as TSBXMLKeyInfoItem).Name);
			SetValue((AValue as TSBXMLKeyInfoItem).Value);
			SetKeyType((AValue as TSBXMLKeyInfoItem).KeyType);
			SetAdditionalData((AValue as TSBXMLKeyInfoItem).AdditionalData);
		}
		
		public string GetName() {
			string result = FName;
			return result;
		}
		
		public void SetName(string AValue) {
			FName = AValue;
		}
		
		public byte[] GetValue() {
			byte[] result = FValue;
			return result;
		}
		
		public void SetValue(byte[] AValue) {
			FValue = SBUtils.Unit.AssignVariantFromVariant(AValue);
		}
		
		public string GetKeyType() {
			string result = FType;
			return result;
		}
		
		public void SetKeyType(string AValue) {
			FType = AValue;
		}
		
		public byte[] GetAdditionalData() {
			byte[] result = FAddData;
			return result;
		}
		
		public void SetAdditionalData(byte[] AValue) {
			FAddData = SBUtils.Unit.AssignVariantFromVariant(AValue);
		}
		
		public TSBXMLKeyInfoItem() {
			FName = SBUtils.Unit.SBConstAnsiString();
			FValue = SBUtils.Unit.SBConstVariant();
			FType = SBUtils.Unit.SBConstAnsiString();
			FAddData = SBUtils.Unit.SBConstVariant();
		}
		
		public override void Destroy() {
			base.Destroy();
		}
		
		/// <summary>
		/// All four properties are read-only. Writes go through the Set methods or the public
		/// fields.
		/// </summary>
		public string Name {
			get { return GetName(); }
		}
		
		public byte[] Value {
			get { return GetValue(); }
		}
		
		public string KeyType {
			get { return GetKeyType(); }
		}
		
		public byte[] AdditionalData {
			get { return GetAdditionalData(); }
		}
	}
	
	/// <summary>
	/// Stores its constructor arguments in private fields that nothing in this class exposes, and
	/// FHasInitDefault is always true.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited=true, AllowMultiple=false)]
	public class TSBXMLReferenceAttribute : Attribute {
		
		private string FName;
		private bool FHasInitDefault;
		private string FPropNames;
		private int FTag;
		
		public TSBXMLReferenceAttribute(string AName, int ATag, string APropNames) {
			FName = AName;
			FTag = ATag;
			FPropNames = APropNames;
			FHasInitDefault = true;
		}
	}
	
	/// <summary>
	/// The tag used on TSBXMLReference, TSBXMLNamespace and TSBXMLKeyInfoItem, recording a name, a
	/// numeric tag and a property-name string. FHasInitDefault is always true.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited=true, AllowMultiple=false)]
	public class TSBXMLSignaturePropsClassAttribute : Attribute {
		
		private string FName;
		private bool FHasInitDefault;
		private int FTag;
		private string FPropNames;
		
		public TSBXMLSignaturePropsClassAttribute(string AName, int ATag, string APropNames) {
			FName = AName;
			FTag = ATag;
			FPropNames = APropNames;
			FHasInitDefault = true;
		}
	}
	
	/// <summary>
	/// Valid on properties only, and FStrVal always starts empty.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited=true, AllowMultiple=false)]
	public class TSBXMLSignaturePropsMethodAttribute : Attribute {
		
		private bool FDefVal;
		private string FStrVal;
		
		public TSBXMLSignaturePropsMethodAttribute(bool ADefVal) {
			FDefVal = ADefVal;
			FStrVal = "";
		}
	}
	
	/// <summary>
	/// Placed on the list classes with a list name and an item name, such as SSHTermList and
	/// SSHTerm.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited=true, AllowMultiple=false)]
	public class TSBXMLSignaturePropsListAttribute : Attribute {
		
		private string FName;
		private string FPropName;
		private bool FHasInit;
		
		public TSBXMLSignaturePropsListAttribute(string AName, string APropName) {
			FHasInit = true;
			FName = AName;
			FPropName = APropName;
		}
	}
	
	/// <summary>
	/// The one-argument form sets FHasInitDefault to false, and the two-argument form takes it from
	/// the caller; TSBXMLReference's constructors pass true. FClassName always starts empty.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, Inherited=true, AllowMultiple=false)]
	public class TSBXMLSignaturePropsMethodCreateAttribute : Attribute {
		
		private bool FHasInit;
		private string FTag;
		private bool FHasInitDefault;
		private string FClassName;
		
		public TSBXMLSignaturePropsMethodCreateAttribute(string ATag) {
			FTag = ATag;
			FHasInitDefault = false;
			FHasInit = true;
			FClassName = "";
		}
		
		public TSBXMLSignaturePropsMethodCreateAttribute(string ATag, bool ADefaultRequired) {
			FTag = ATag;
			FHasInitDefault = ADefaultRequired;
			FHasInit = true;
			FClassName = "";
		}
	}
	
	[AttributeUsage(AttributeTargets.Property, Inherited=true, AllowMultiple=false)]
	public class TSBXMLSignaturePropsMethodListAttribute : Attribute {
		
		private string FInitName;
		
		public TSBXMLSignaturePropsMethodListAttribute() {
			FInitName = "";
		}
	}
	
	/// <summary>
	/// Placed on SetCanonicalization's parameter with an algorithm name, which it only stores.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited=true, AllowMultiple=false)]
	public class TSBXMLSignaturePropsMethodCanonicalizationAttribute : Attribute {
		
		private string FAlgorithm;
		
		public TSBXMLSignaturePropsMethodCanonicalizationAttribute(string AAlgorithm) {
			FAlgorithm = AAlgorithm;
		}
	}
}
