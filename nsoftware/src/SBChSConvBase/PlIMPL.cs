/*
 * Holds plain data containers for conversion tables and pages, plus a lock wrapper over
 * System.Threading.Monitor; none of these types check or process the values they hold.
 */
namespace SBChSConvBase
{
	/// <summary>
	/// Because this struct holds array references, copying a table copies only the references, so
	/// every copy shares the same Pages and ToSingleByte arrays.
	/// </summary>
	public struct TPlConversionTable
    {
		public int MaxDirectMapped;
        public int PagesCount;
        public TPlConversionPage[] Pages;
		public uint BackItemsCount;
        public byte[] ToSingleByte;

	    /// <summary>
	    /// Stores each argument as given and does not check PagesCount against Pages.Length.
	    /// </summary>
	    public TPlConversionTable(
            int aMaxDirectMapped,
		    int aPagesCount,
		    TPlConversionPage[] aPages,
		    uint aBackItemsCount,
            byte[] aToSingleByte
		    )
        {
            MaxDirectMapped = aMaxDirectMapped;
            PagesCount = aPagesCount; 
            Pages = aPages; 
            BackItemsCount = aBackItemsCount;
            ToSingleByte = aToSingleByte;                    
	    }
    }

    /// <summary>
    /// Locks on the instance itself, so Enter can be repeated by the thread that holds the lock,
    /// and each Enter needs a matching Leave from that same thread.
    /// </summary>
    public class TCriticalSection
    {
        
        public TCriticalSection()
        {
        }

        public void Enter()
        {
            System.Threading.Monitor.Enter(this);
        }

        public void Leave()
        {
            // Monitor.Exit throws SynchronizationLockException when the calling thread does not
            // hold the lock.
            System.Threading.Monitor.Exit(this);
        }
    }

    /// <summary>
    /// The byte fields keep these indexes and characters within 0 to 255, and copies of a page
    /// share its three reference-typed members.
    /// </summary>
    public struct TPlConversionPage
    {
        public ushort[] Chars;
        public byte[] HiBytes;
        public System.Collections.BitArray Prefixes;
        public byte CharsLoIndex;
        public byte CharsHiIndex;
        public byte PriorPageIndex;
        public byte PriorPageChar;

        public TPlConversionPage(
                ushort[] aChars,
                byte[] aHiBytes,
                System.Collections.BitArray aPrefixes,
                byte aCharsLoIndex,
                byte aCharsHiIndex,
                byte aPriorPageIndex,
                byte aPriorPageChar    
	    )
        {
                Chars = aChars;
                HiBytes = aHiBytes;
                Prefixes = aPrefixes;
                CharsLoIndex = aCharsLoIndex;
                CharsHiIndex = aCharsHiIndex;
                PriorPageIndex = aPriorPageIndex;
                PriorPageChar = aPriorPageChar;        
	    }
    }
}
