/// <summary>
/// Holds one session cache slot: a numeric id, its data object, the owning cache and a free flag
/// that lets SessionDataCache reuse the slot after release instead of allocating a new one.
/// </summary>
internal class SessionDataCacheEntry
{
	protected internal SessionDataCache owner;

	protected internal long id;

	protected internal sbx200bj data;

	protected internal bool free;

	public void SetOwner(SessionDataCache value)
	{
		owner = value;
	}

	public long GetId()
	{
		return id;
	}
	
	public void SetId(long value)
	{
		id = value;
	}
	
	public sbx200bj GetData()
	{
		return data;
	}
	
	public void SetData(sbx200bj value)
	{
		data = value;
	}
	
	public bool IsFree()
	{
		return free;
	}
	
	public void SetFree(bool value)
	{
		free = value;
	}
}
