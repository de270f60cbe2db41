/*
 * Declares the POP3 client's exception type and two event-argument classes for its events.
 */
using System;

namespace nsoftware.ZalreNo
{
	[Serializable()]
	public class ZalreNoPop3clientException : ZalreNoException
	{
		public ZalreNoPop3clientException() : base()
		{
		}

		public ZalreNoPop3clientException(string msg) : base(msg)
		{
		}

		public ZalreNoPop3clientException(string msg, Exception e) : base(msg, e)
		{
		}

		/// <summary>
		/// Lets internal code turn an sbx200m into this public exception type.
		/// </summary>
		internal ZalreNoPop3clientException(sbx200m e) : base(e)
		{
		}
	}
	
	public class Pop3clientSupercoreInterceptEventArgs : EventArgs
	{
		internal string _charset;
		internal int _opId;
		public int OpId
		{
			get
			{
return _opId;

			}
		}

		internal string _id;
		public string Id
		{
			get
			{
return _id;

			}
		}

		internal object _obj;
		public object Obj
		{
			get
			{
return _obj;

			}
		}

		/// <summary>
		/// Unlike the internal Charset fields in the Pgpwriter args, this charset is a public
		/// read-write property.
		/// </summary>
		public string Charset
		{
			get
			{
return _charset;

			}
			set
			{
_charset = value;

			}
		}

	}

	public class Pop3clientBeforeAuthEventArgs : EventArgs
	{
		internal string Charset;

	}

}
