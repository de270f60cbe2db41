using System.Text;

namespace ZalreNo
{
	public class sbx200gh : sbx200gi
	{
		public sbx200gh()
		{
		}

		// PUBLIC METHODS SECTION
	/// <summary>
	/// Gets the string representation of this collection.
	/// </summary>
	public override string ToString()
	{
	// Formats the items as "[a, b, c]"; an empty list gives "[]", and a null item throws.
	StringBuilder x = new StringBuilder();
	x.Append('[');
	int i;
	for (i = 0; i <= this.Count-1; i++) {
	if (i > 0)
	 x.Append(", ");
	x.Append(this[i].ToString());
	}
	x.Append(']');
	return x.ToString();
	}
	
	}
}
