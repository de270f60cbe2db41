/*
 * Defines the verifier's exception type, and each constructor passes its arguments unchanged to
 * ZalreNoException.
 */
#pragma warning disable CS1591

using System;
namespace nsoftware.ZalreNo {
[Serializable()]
public class ZalreNoXmlverifierException : ZalreNoException {
	public ZalreNoXmlverifierException() : base() {}
	public ZalreNoXmlverifierException(string msg) : base(msg) {}
	public ZalreNoXmlverifierException(string msg, Exception e) : base(msg, e) {}
	
	/// <summary>
	/// Internal, so only code inside this assembly can wrap an sbx200m failure this way.
	/// </summary>
	internal ZalreNoXmlverifierException(sbx200m e) : base(e) { }
}
}
#pragma warning restore CS1591
