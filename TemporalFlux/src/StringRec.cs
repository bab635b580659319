/*
 * Holds one game string: where its pointer and text sit, its length, the original text and the
 * translated replacement. The class is serializable so it can be saved along with StringRecList.
 */
using System;

namespace Temporal_Flux
{
    [Serializable]
    class StringRec
    {
        public uint nStringPointerAddress;
        public uint nStringAddress;
        public ushort nStringLength;
        public string sString = "";         //If this is set, write this instead
        public string sOriginal = "";
        public short nNewIndex = -1;        //If this is set, write this index instead


        public StringRec()
        {
        }


        /// <summary>
        /// sOriginal stays empty and nNewIndex stays -1, because this constructor sets only the
        /// text, both addresses and the length.
        /// </summary>
        public StringRec(string sStr, uint nStrPtrAddr, uint nStrAddr, ushort nStrLen)
        {
            sString = sStr;
            nStringPointerAddress = nStrPtrAddr;
            nStringAddress = nStrAddr;
            nStringLength = nStrLen;
        }


    }
}
