/*
 * Wraps a SignatureAttributeImpl and forwards the OID and Value properties to it, rethrowing any
 * InternalZalreNoException as a ZalreNoException. The wrapped object comes from the public
 * constructor or is handed in through the internal one. Unwrap exposes it within the assembly,
 * Clone wraps the result of its CloneObject, and Dispose releases it and then sets the field to
 * null.
 */
using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo {
	public class SignatureAttribute : ICloneable, IDisposable, IDescriptiveObject {
		private SignatureAttributeImpl obj;
		
		public SignatureAttribute() {
			obj = new SignatureAttributeImpl();
		}

		internal SignatureAttribute(SignatureAttributeImpl obj) {
			this.obj = obj;
		}

		internal SignatureAttributeImpl Unwrap() {
			return obj;
		}

		#region Public Properties

		/// <summary>
		/// OID      
		/// </summary>
		[DefaultValue("")]
		public string OID {
			get {
				try {
					return obj.GetOID();
				}
				catch(InternalZalreNoException ex) {
					throw new ZalreNoException(ex);
				}
			}
			set {
				try {
					obj.SetOID(value);
				}
				catch(InternalZalreNoException ex) {
					throw new ZalreNoException(ex);
				}
			}
		}
		
		/// <summary>
		/// Value      
		/// </summary>
		public byte[] Value {
			get {
				try {
					return obj.GetValue();
				}
				catch(InternalZalreNoException ex) {
					throw new ZalreNoException(ex);
				}
			}
			set {
				try {
					// The caller's array is cloned before it is stored, so later edits to that
					// array do not reach the stored value; null is passed on as null.
					obj.SetValue((byte[])(value != null ? (byte[])value.Clone() : null));
				}
				catch(InternalZalreNoException ex) {
					throw new ZalreNoException(ex);
				}
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Disposes of this instance and releases all resources associated with it.
		/// </summary>
		public void Dispose() {
			if (obj != null) {
				if (obj != null) {
					((IDisposable)obj).Dispose();
				}
				
			}
			// Clearing the field makes a repeated Dispose call skip the inner Dispose.
			obj = null;
		}

		/// <summary>
		/// Clones this SignatureAttribute instance.
		/// </summary>
		public object Clone() {
			return new SignatureAttribute((SignatureAttributeImpl)obj.CloneObject());
		}

		#endregion

		#region Interface Implementations

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string[] GetDescriptiveProps() {
			// If the wrapped object does not implement IDescriptiveObject, an empty array is
			// returned, and GetShouldSerialize returns false in the same case.
			if ((object)obj is IDescriptiveObject)
				return (((IDescriptiveObject)(object)obj).GetDescriptiveProps());
			return new String[] { };
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool GetShouldSerialize() {
			return ((object)obj is IDescriptiveObject && ((IDescriptiveObject)(object)obj).GetShouldSerialize());
		}

		#endregion
	}
}
