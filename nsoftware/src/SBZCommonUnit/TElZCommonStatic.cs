/*
 * Declares byte-array allocation and release callbacks and the tree descriptor structs.
 * tree_desc_s embeds a static_tree_desc_s by value, so copying it copies the scalar fields while
 * both copies share the same arrays.
 */
using SBBitConverter;
using SBConstants;
using SBUtils;

namespace SBZCommonUnit
{
	public delegate byte[] TAlloc(byte[] AppData, int Items, int Size);

	public delegate void TFree(byte[] AppData, byte[] Block);

	public struct ptr_table_s
	{
		public int org_ptr;
		public int new_ptr;
	}

	public struct static_tree_desc_s
	{
		public ct_data_s[] static_tree;
		public int[] extra_bits;
		public int extra_base;
		public int elems;
		public int max_length;
	}

	public struct tree_desc_s
	{
		public ct_data_s[] dyn_tree;
		public int max_code;
		public static_tree_desc_s stat_desc;
	}
}
