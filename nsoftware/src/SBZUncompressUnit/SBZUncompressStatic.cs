/*
 * Declares the code-table kinds and the inflate modes, which are numbered 0x00 to 0x14 without
 * gaps.
 */
using SBUtils;
using SBZCommonUnit;

namespace SBZUncompressUnit
{
	/// <summary>
	/// This enum has no access modifier, so it is internal; CODES is 0 and is its default.
	/// </summary>
	enum codetype
    {
        CODES,
        LENS,
        DISTS
    }

    /// <summary>
    /// Inflate decompression state enum.
    /// </summary>
    public enum inflate_mode
    {
        /// <summary>
        /// HEAD is 0, so default(inflate_mode) is HEAD.
        /// </summary>
        HEAD	    = 0x00,
        DICTID		= 0x01,
        DICT	    = 0x02,
        TYPEB		= 0x03,
        TYPEDO		= 0x04,
        STORED		= 0x05,
        COPY		= 0x06,
        TABLE		= 0x07,
        LENLENS		= 0x08,
        CODELENS	= 0x09,
        LEN		    = 0x0a,
        LENEXT		= 0x0b,
        DIST		= 0x0c,
        DISTEXT		= 0x0d,
        MATCH		= 0x0e,
        LIT		    = 0x0f,
        CHECK		= 0x10,
        DONE		= 0x11,
        BAD		    = 0x12,
        MEM		    = 0x13,
        SYNC		= 0x14
    }
}
