/*
 * List of message entries; a(index) casts the entry at index to sbx200hb, yielding null for any
 * other type.
 */
namespace nsoftware.ZalreNo
{
  public class sbx200ef : sbx200hv, System.Collections.IList
  {
    protected internal sbx200hb a(int index)
    {
      return this.g(index) as sbx200hb;
    }

    public sbx200ef()
    {
    }

    public override void a9()
    {
      base.a9();
    }
  }
}
