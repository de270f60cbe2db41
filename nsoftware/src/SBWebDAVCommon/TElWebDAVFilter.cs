/*
 * Base class for WebDAV query filters. Each filter keeps its parent and a name, and following the
 * parent links gives a slash-separated path. Subclasses override LoadFromXML, which only throws
 * here, and IsEmpty, which returns false here.
 */
using SBConstants;
using SBXMLCore;
using SBXMLUtils;
using System.Resources;
using SBDumper;
using SBUtils;
using SBStrUtils;

namespace SBWebDAVCommon
{
public class TElWebDAVFilter  : SBBaseClasses.TSBDisposableBase {
	
	protected internal TElWebDAVFilter FParent;
	
	protected internal string FName;
	
	protected internal string GetFullPath()
	{
		string Result = SBStrUtils.__Global.EmptyString;
		
		// Walks from this filter up to the root and prepends "/" plus each non-empty name. For
		// example, a param-filter TYPE inside a prop-filter EMAIL gives "/EMAIL/TYPE". Unnamed
		// filters such as text-match add nothing.
		TElWebDAVFilter C = this;
		while (C != null) {
			if (((C.Name != null) ? (C.Name).Length : 0) > 0) {
				Result = (string) ("/") + C.Name + Result;
			}
			
			
			C = C.Parent;
		}
		return Result;
	}
	
	protected internal virtual bool IsEmpty()
	{
		bool Result = false;
		return Result;
	}
	
	public TElWebDAVFilter(TElWebDAVFilter Parent )  : base() {
		FParent = Parent;
		FName = SBStrUtils.__Global.EmptyString;
	}
	
	public override void  Destroy()
	{
		SBUtils.__Global.ReleaseString(ref FName);
		base.Destroy();
	}
	
	public virtual bool LoadFromXML(TElXMLDOMElement Element)
	{
		throw new EElWebDAVError("Not implemented");
	}
	
	public TElWebDAVFilter Parent {
		get
		{
			return FParent;
		}
		
	}
	
	public string Name {
		get
		{
			return FName;
		}
		
	}
	
	public string FullPath {
		get
		{
			TElWebDAVFilter _this = this;
			return _this.GetFullPath();
		}
	}
	
	public bool Empty {
		get
		{
			return IsEmpty();
		}
		
	}
	
}
}
