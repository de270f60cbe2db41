using System;
using System.Collections;


using SBSharedResource;
using SBStrUtils;

namespace SBLists
{
	//   @type(TSBDisposableObjectList) A list that owns disposable objects contained in it.
	/// <summary>
	/// A list that owns disposable objects contained in it.
	/// </summary>
	public partial class TSBDisposableObjectList : ArrayList, IDisposable
	{
		/// <summary>
		/// Clears the list.
		/// </summary>
		public override void Clear()
		{
			// Items are disposed only while the list owns them; non-disposable items are just
			// dropped.
			if (OwnsObjects)
			{
				// Every item is disposed before base.Clear so none is left undisposed after the
				// list loses its references.
				for (int i = 0, _end_ = Count - 1; i <= _end_; i++)
				{
					object V = this[i];
					if (V is IDisposable)
						(V as IDisposable).Dispose();
				}
			}

			base.Clear();
		}

		/// <summary>
		/// Returns OwnsObjects property value.
		/// </summary>
		public bool OwnsObjects
		{
			get {
				return FOwnsObjects;
			}
		}


		/// <summary>
		/// Extracts the specified object without destroying it.
		/// </summary>
		public object Extract(object Item)
		{
			object result = null;
			// Extract calls base.RemoveAt directly, so the item leaves the list without being
			// disposed. It returns null if the item is not found.
			int Index = IndexOf(Item);
			if (Index >= 0)
			{
				result = Item;
				base.RemoveAt(Index);
			}

			return result;
		}

		/// <summary>
		/// Removes the specified element, disposing it if the list owns its objects.
		/// </summary>
		public override void RemoveAt(int Index)
		{
			if (OwnsObjects)
			{
				// The item is read before removal because the index no longer refers to it
				// afterwards.
				object V = this[Index];
				if (V is IDisposable)
					(V as IDisposable).Dispose();

			}

			base.RemoveAt(Index);
		}

		/// <summary>
		/// Removes the specified range of objects.
		/// </summary>
		public override void RemoveRange(int Index, int aCount)
		{
			if (OwnsObjects)
			{
				// For a zero aCount the loop body never runs, so nothing is disposed.
				for (int i = Index, _end_ = Index + aCount - 1; i <= _end_; i++)
				{
					object V = this[i];
					if (V is IDisposable)
						(V as IDisposable).Dispose();

				}
			}
			base.RemoveRange(Index, aCount);
		}

		public TSBDisposableObjectList() : base()
		{
			// New lists own their items by default.
			FOwnsObjects = true;
		}
	}
}
