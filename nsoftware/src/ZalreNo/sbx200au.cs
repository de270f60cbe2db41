/*
 * A typed list of sbx200gp items, tagged SignatureAttributeList and SignatureAttribute: a casts
 * the base g result, b forwards to a, and a9 defers to base.
 */
namespace ZalreNo
{
	[sbx200hq("SignatureAttributeList", "SignatureAttribute")]
	public class sbx200au : sbx200hv
	{
		public sbx200gp a(int index)
		{
			sbx200gp result;
			sbx200au self = this;
			result = (sbx200gp)self.g(index);
			return result;
		}
		
		public sbx200au() : base()
		{
		}
		
		public override void a9()
		{
			base.a9();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public sbx200gp b(int index)
		{
			sbx200gp result;
			sbx200au self = this;
			result = self.a(index);
			return result;
		}
	}
}
