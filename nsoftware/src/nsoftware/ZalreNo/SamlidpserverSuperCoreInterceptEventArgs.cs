/*
 * Exposes an operation number, an id string and an untyped object to handlers. Unlike the sibling
 * classes, Charset here is a public read-write property backed by _charset.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverSupercoreInterceptEventArgs : EventArgs {    
    internal String _charset;
    internal int _opId;
    internal String _id;
    /// <summary>
    /// Typed as Object, so handlers must cast it to whatever type they expect.
    /// </summary>
    internal Object _obj;

    public int OpId {      get {        return _opId;      }    }
    public String Id { get { return _id; } }
    public Object Obj { get { return _obj; } }
    public String Charset { get { return _charset; } set {_charset = value; } }

    public SamlidpserverSupercoreInterceptEventArgs() : base () { }
  }
}
