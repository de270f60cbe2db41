/*
 * Base one-time-use cache for SAML assertions whose members are all virtual. Lock and Unlock only
 * set and clear FLocked. Add always returns 0 and Find always returns false, so any lookup needs a
 * subclass that overrides them.
 */
using SBBaseClasses;
using SBConstants;
using SBTypes;
using SBUtils;

using SBXMLSAMLCore;
using SBXMLSAMLAssertions;
using SBXMLCustomReader;

using SBXMLDefs;

#pragma warning disable 1573, 1591
namespace SBSAMLServiceProvider {
using SBXMLCustomWriter;
using SBMath;
using SBLists;
using SBStrUtils;

[SBTypes.PopulateAsyncMethods(true)]
public class TElSAMLCustomOneTimeUseCache : TSBDisposableBase {
/// <summary>
/// Only Lock and Unlock write this flag. Nothing in this class reads it, so a subclass decides what
/// being locked means.
/// </summary>
protected bool FLocked;
public TElSAMLCustomOneTimeUseCache() : base() {
}  /* TElSAMLCustomOneTimeUseCache.Create */

public override void Destroy() {
    base.Destroy();
}  /* TElSAMLCustomOneTimeUseCache.Destroy */

public virtual void Lock() {
    FLocked = true;
}  /* TElSAMLCustomOneTimeUseCache.Lock */

public virtual void Unlock() {
    FLocked = false;
}  /* TElSAMLCustomOneTimeUseCache.Unlock */

public virtual int Add(TElSAMLAssertionElement Assertion) {
    int result = 0;
    return result;
}  /* TElSAMLCustomOneTimeUseCache.Add */

/// <summary>
/// In this base form every assertion is reported as not found.
/// </summary>
public virtual bool Find(TElSAMLAssertionElement Assertion) {
    bool result = false;
    return result;
}  /* TElSAMLCustomOneTimeUseCache.Find */
}  /* TElSAMLCustomOneTimeUseCache */
} // namespace SBSAMLServiceProvider
#pragma warning restore 1573, 1591
