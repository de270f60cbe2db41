/*
 * Progress with unsigned counts and no sender; the handler may set Cancel.
 */
namespace SBArcZip
{
	public delegate void TSBLzmaOnProgressFunc(ulong Processed, ulong Total, ref bool Cancel);
}
