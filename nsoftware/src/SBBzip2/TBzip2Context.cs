/*
 * A struct holding one bz_stream field; assigning the struct copies that field.
 */
namespace SBBzip2
{
    public struct TBzip2Context
    {
        public SBBzip2Types.bz_stream strm;
    }
}
