/// <summary>
/// Keeps a list of session data entries keyed by numeric id. Every public operation holds the write
/// side of a shared lock from BeginWrite until EndWrite in a finally block. Store fills the first
/// free slot or appends a new one, and Find looks an id up. Release marks a slot free and removes
/// it only when the list has grown past maxEntries. Clear empties everything.
/// </summary>
public class SessionDataCache : sbx200r
{
	protected SBLists.ArrayList entries;
	
	protected SBSharedResource.TElSharedResource entriesLock;
	
	protected int maxEntries;

	
	protected void BeginWrite()
	{
		entriesLock.WaitToWrite();
	}

	
	protected void EndWrite()
	{
		entriesLock.Done();
	}

	public SessionDataCache()
		: base()
	{
		entries = new SBLists.ArrayList();
		entriesLock = new SBSharedResource.TElSharedResource();
		// Soft limit: a release while more than 100 entries exist removes the slot instead of
		// keeping it for reuse.
		maxEntries = 100;
	}

	/// <summary>
	/// Clear runs first because it takes entriesLock, which must still be usable before the lock
	/// goes through sbx200hu.a.
	/// </summary>
	public override void a9()
	{
		SessionDataCache cache = this;
		cache.Clear();
		System.Object obj = entries;
		sbx200hu.a(ref obj);
		entries = (SBLists.ArrayList)obj;
		obj = entriesLock;
		sbx200hu.a(ref obj);
		entriesLock = (SBSharedResource.TElSharedResource)obj;
	}

	public void Store(long id, sbx200bj data)
	{
		SessionDataCache cache = this;
		cache.BeginWrite();
		try
		{
			SessionDataCacheEntry entry = null;
			sbx200bj oldData;
			// Reuse goes by the free flag, not by id. Store never looks for an existing entry with
			// the same id, so duplicates can coexist, and Find returns the earliest one in list
			// order.
			for (int index = 0; index <= entries.Count - 1; index++)
			{
				if ((entries[index] as SessionDataCacheEntry).IsFree())
				{
					entry = (entries[index] as SessionDataCacheEntry);
					break;
				}
			}
			if (entry != null)
			{
				entry.SetFree(false);
				entry.SetId(id);
				// A null payload on a reused slot drops that slot's previous data; otherwise the
				// existing data object is kept and handed the new payload.
				if (data == null)
				{
					if (entry.GetData() != null)
					{
						oldData = entry.GetData();
						System.Object obj = oldData;
						sbx200hu.a(ref obj);
						oldData = (sbx200bj)obj;
						entry.SetData(null);
					}
				}
				else
				{
					if (entry.GetData() == null)
					{
						entry.SetData(new sbx200bj());
					}
					entry.GetData().a(data);
				}
			}
			else
			{
				entry = new SessionDataCacheEntry();
				entry.SetOwner(this);
				entry.SetFree(false);
				entry.SetId(id);
				entry.SetData(new sbx200bj());
				entry.GetData().a(data);
				entries.Add(entry);
			}
		}
		finally
		{
			cache.EndWrite();
		}
	}

	public sbx200bj Find(long id)
	{
		SessionDataCache cache = this;
		// Lookups take the write lock too, so they are serialized with stores and releases.
		cache.BeginWrite();
		try
		{
			SessionDataCacheEntry entry = null;
			for (int index = 0; index <= entries.Count - 1; index++)
			{
				// Matches by id only, ignoring the free flag, so a released slot that was kept can
				// still be found until Store reuses it.
				if ((entries[index] as SessionDataCacheEntry).GetId() == id)
				{
					entry = (entries[index] as SessionDataCacheEntry);
					break;
				}
			}
			if (entry != null)
			{
				return entry.GetData();
			}
			else
			{
				return null;
			}
		}
		finally
		{
			cache.EndWrite();
		}
	}

	public void Release(long id)
	{
		SessionDataCache cache = this;
		cache.BeginWrite();
		try
		{
			for (int index = 0; index <= entries.Count - 1; index++)
			{
				if ((entries[index] as SessionDataCacheEntry).GetId() == id)
				{
					(entries[index] as SessionDataCacheEntry).SetFree(true);
					// With 101 entries, a release removes its slot and leaves 100; the next
					// release only marks its slot free.
					if (entries.Count > maxEntries)
					{
						sbx200bj data;
						if ((entries[index] as SessionDataCacheEntry).GetData() != null)
						{
							data = (entries[index] as SessionDataCacheEntry).GetData();
							System.Object obj = data;
							sbx200hu.a(ref obj);
							data = (sbx200bj)obj;
						}
						SessionDataCacheEntry entry = (entries[index] as SessionDataCacheEntry);
						System.Object entryObj = entry;
						sbx200hu.a(ref entryObj);
						entry = (SessionDataCacheEntry)entryObj;
						entries.RemoveAt(index);
					}
					// Stops at the first matching id; an unknown id changes nothing.
					break;
				}
			}
		}
		finally
		{
			cache.EndWrite();
		}
	}

	public void Clear()
	{
		SessionDataCache cache = this;
		cache.BeginWrite();
		try
		{
			for (int index = 0; index <= entries.Count - 1; index++)
			{
				sbx200bj data;
				if ((entries[index] as SessionDataCacheEntry).GetData() != null)
				{
					data = (entries[index] as SessionDataCacheEntry).GetData();
					System.Object obj = data;
					sbx200hu.a(ref obj);
					data = (sbx200bj)obj;
				}
				SessionDataCacheEntry entry = (entries[index] as SessionDataCacheEntry);
				System.Object entryObj = entry;
				sbx200hu.a(ref entryObj);
				entry = (SessionDataCacheEntry)entryObj;
			}
			entries.Clear();
		}
		finally
		{
			cache.EndWrite();
		}
	}
}
