/*
 * Orders StringIndex entries by ascending address for Sort or other IComparer users; equal
 * addresses compare as 0.
 */
using System.Collections.Generic;

namespace Temporal_Flux
{
    class StringSearchByAddress : IComparer<StringIndex>
    {
        public int Compare(StringIndex x, StringIndex y)
        {
            if (x.nAddr > y.nAddr)
                return 1;
            else if (x.nAddr < y.nAddr)
                return -1;
            else
                return 0;
        }
    }
}
