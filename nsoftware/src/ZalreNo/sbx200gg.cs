/*
 * Wraps another enumerator and hands out its items passed through the supplied converter. Moving
 * and resetting go straight to the inner enumerator, and conversion runs again on every read of
 * Current.
 */
using System;
using System.Collections;

namespace ZalreNo
{
	public class sbx200gg : IEnumerator
	{
		private IEnumerator inner;

		private sbx200gf converter;

		// Converts an item with the supplied converter.
		// value   Object to be converted
		protected object ConvertItem(object value)
		{
			object result;
			
			// A null item comes back as null without calling the converter.
			if (value == null)
				result = null;
			else
				result = converter(value);
			return result;
		}
		
		protected object GetCurrent()
		{
			sbx200gg self = this;
			object result = self.ConvertItem(inner.Current);
			return result;
		}
		
		// Constructor
		public sbx200gg(IEnumerator enumerator, sbx200gf itemConverter) : base()
		{
			inner = enumerator;
			converter = itemConverter;
		}
		
		public bool MoveNext()
		{
			bool result = inner.MoveNext();
			return result;
		}
		
		public void Reset()
		{
			inner.Reset();
		}

		public object Current
		{
			get
			{
				sbx200gg self = this;
				return self.GetCurrent();
			}
		}
	}
}
