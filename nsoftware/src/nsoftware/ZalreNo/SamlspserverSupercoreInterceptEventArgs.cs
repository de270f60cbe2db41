/*
 * Carries an operation number, a string id and an untyped object to handlers, with Charset as a
 * public read-write property.
 */
using System;

namespace nsoftware.ZalreNo {

	public class SamlspserverSupercoreInterceptEventArgs : EventArgs {
		internal string _charset;
		internal int _opId;
		internal string _id;
		internal object _obj;

		public int OpId { get { return _opId; } }
		public string Id { get { return _id; } }
		/// <summary>
		/// Obj is typed as object, so handlers must cast it to whatever type they expect.
		/// </summary>
		public object Obj { get { return _obj; } }
		public string Charset {
			get { return _charset;
			}
			set { _charset = value; }
		}
	}
}
