/// <summary>
/// List of SignatureInfo items; a(index) casts the entry returned by the base g(index) to
/// SignatureInfo.
/// </summary>
public class SignatureInfoList : sbx200hv, System.Collections.IList
{
	public SignatureInfo a(int index)
	{
		SignatureInfoList self = this;
		SignatureInfo item = (SignatureInfo) self.g(index);
		return item;
	}

	public SignatureInfoList()
	{
	}

	public override void a9()
	{
		base.a9();
	}
}
