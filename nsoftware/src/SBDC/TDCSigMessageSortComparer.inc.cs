/*
 * Orders TElDCBaseMessage objects by their ID strings through CompareStr, for code that expects a
 * non-generic IComparer.
 */
namespace SBDC
{
    using System.Collections.Generic;
    using SBUtils;
    public class TElDCSigMessageSortComparer : System.Collections.IComparer
    {
        public int Compare(object Item1, object Item2)
        {
            int result;
            result = SBUtils.__Global.CompareStr((Item1 as TElDCBaseMessage).ID, (Item2 as TElDCBaseMessage).ID);
            return result;
        }
    }
}
