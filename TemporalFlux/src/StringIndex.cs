/*
 * Pairs a string's address with its one-byte index, the two keys the comparers sort by.
 */
namespace Temporal_Flux
{
    class StringIndex
    {
        public uint nAddr;
        public byte nIndex;

        public StringIndex(uint nAddrIn, byte nIndexIn)
        {
            nAddr = nAddrIn;
            nIndex = nIndexIn;
        }
    }
}
