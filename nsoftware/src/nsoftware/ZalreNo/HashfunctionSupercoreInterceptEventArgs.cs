using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Handlers can read the intercepted object and can overwrite Charset, which is filled in before
  /// the handler runs.
  /// </summary>
  public class HashfunctionSupercoreInterceptEventArgs : EventArgs {
    public HashfunctionSupercoreInterceptEventArgs()  { }

    /// <summary>
    /// There is a public setter, so the value can differ from the component's charset after the
    /// handler returns.
    /// </summary>
    internal string _charset;

    internal int _opId;
    /// <summary>The operation ID, if available.</summary>
    public int OpId { get { return _opId; } }
    internal string _id;
    /// <summary>The type of the object for which the call is intercepted.</summary>
    public string Id { get { return _id; } }
    internal object _obj;
    /// <summary>The object reference.</summary>
    public object Obj { get { return _obj; } }
    /// <summary>A parameter where the application can pass the character set to use for conversions.</summary>
    public string Charset { get { return _charset; } set { _charset = value; } }}
}
