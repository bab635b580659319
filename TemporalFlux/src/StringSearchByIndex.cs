/*
 * Orders StringIndex entries by ascending one-byte index; entries that share an index compare as
 * 0, so List.Sort may leave them in any order.
 */
using System.Collections.Generic;

namespace Temporal_Flux
{
    class StringSearchByIndex : IComparer<StringIndex>
    {
        public int Compare(StringIndex x, StringIndex y)
        {
            if (x.nIndex > y.nIndex)
                return 1;
            else if (x.nIndex < y.nIndex)
                return -1;
            else
                return 0;
        }
    }
}
