/*
 * config_s pairs four ushort limits with a compress_func that may change the state and flush
 * through ref.
 */
using SBZCommonUnit;
using SBUtils;
using SBConstants;

namespace SBZCompressUnit
{
	public delegate byte compress_func(ref internal_state_s s, ref int flush);

	public struct config_s
	{
		public ushort good_length;
		public ushort max_lazy;
		public ushort nice_length;
		public ushort max_chain;
		public compress_func func;
	}
}
