/*
 * Implements the non-generic list interfaces by forwarding each operation to a private
 * List<object>, so ordering, duplicates and index errors follow that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalreNo
{
	/// <summary>
	/// A list of objects backed by a generic list.
	/// </summary>
	public class sbx200gi : IList, ICollection, IEnumerable
	{
		private List<object> items;

		/// <summary>
		/// Set to false in the constructor and not changed in this class, so IsSynchronized reports
		/// false.
		/// </summary>
		private bool synchronized;

		private object syncRoot;

		protected bool GetIsReadOnly()
		{
			bool result = false;
			return result;
		}

		protected bool GetIsFixedSize()
		{
			bool result = false;
			return result;
		}

		protected bool GetIsSynchronized()
		{
			bool result = synchronized;
			return result;
		}

		// Constructor.
		public sbx200gi()
		{
			items = new List<object>();
			synchronized = false;
		}

		public virtual int Add(object Value)
		{
			items.Add(Value);
			// The new item always goes at the end, so its index is Count minus one; the third Add
			// on an empty list returns 2.
			int result = items.Count - 1;
			return result;
		}

		public virtual bool Contains(object value)
		{
			bool result = items.Contains(value);
			return result;
		}

		public virtual void Clear()
		{
			items.Clear();
		}

		public virtual int IndexOf(object value)
		{
			int result = items.IndexOf(value);
			return result;
		}

		public virtual void Insert(int index, object value)
		{
			// An index equal to Count appends; anything beyond Count or below zero makes the inner
			// list throw.
			items.Insert(index, value);
		}

		public virtual void Remove(object value)
		{
			// Only the first equal item is removed, and a value not in the list leaves it
			// unchanged.
			items.Remove(value);
		}

		public virtual void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public virtual IEnumerator GetEnumerator()
		{
			IEnumerator result = items.GetEnumerator();
			return result;
		}

		public virtual void CopyTo(Array AnArray, int index)
		{
			// The cast means only object[] targets are accepted; any other array type throws
			// InvalidCastException.
			items.CopyTo((object[])AnArray, index);
		}

		public object this[int index]
		{
			get
			{
				return items[index];
			}
			set
			{
				items[index] = value;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				sbx200gi self = this;
				return self.GetIsReadOnly();
			}
		}

		public bool IsFixedSize
		{
			get
			{
				sbx200gi self = this;
				return self.GetIsFixedSize();
			}
		}

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		public object SyncRoot
		{
			get
			{
				return syncRoot;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				sbx200gi self = this;
				return self.GetIsSynchronized();
			}
		}
	}
}
