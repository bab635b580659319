/*
 * Keeps StringRec entries keyed by a one-byte index, so the list holds at most 256 strings. Add
 * and SetString update an existing entry instead of failing on it. Add overwrites only the
 * translated text of a duplicate, while SetString adds a fresh record with zero addresses when no
 * record exists. The lookup helpers return an empty string for a missing index instead of
 * throwing. DeepClone copies each record into a new dictionary.
 */
using System;
using System.Collections.Generic;

namespace Temporal_Flux
{
    [Serializable]
    class StringRecList
    {
        public Dictionary<byte, StringRec> StringArr;


        public StringRecList()
        {
            StringArr = new Dictionary<byte, StringRec>();
        }


        public StringRecList(int nCapacity)
        {
            StringArr = new Dictionary<byte, StringRec>(nCapacity);
        }


        public StringRec this[byte nIndex]
        {
            get { return StringArr[nIndex]; }
            set { StringArr[nIndex] = value; }
        }


        public int Count
        {
            get { return StringArr.Count; }
        }


        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate index. The catch then copies only
        /// sString onto the existing record, so that record keeps its addresses, length and
        /// original text.
        /// </summary>
        public void Add(byte nIndex, StringRec StrRec)
        {
            try
            {
                StringArr.Add(nIndex, StrRec);
            }
            catch (ArgumentException)
            {
                StringArr[nIndex].sString = StrRec.sString;     //If the item has already been added, just update it
            }
        }


        public void Remove(byte nIndex)
        {
            try
            {
                StringArr.Remove(nIndex);
            }
            catch
            { }
        }


        /// <summary>
        /// A missing index returns string.Empty through the KeyNotFoundException catch. A record
        /// whose translation is empty returns the same value, so the two cases look alike to
        /// callers.
        /// </summary>
        public string GetString(byte nIndex)
        {
            try
            {
            
                return StringArr[nIndex].sString;
            }
            catch (KeyNotFoundException)
            {    
                return string.Empty;
            }
        }

        public string GetOriginal(byte nIndex)
        {
            if (!StringArr.ContainsKey(nIndex) || StringArr[nIndex] == null)
                return string.Empty;

            return StringArr[nIndex].sOriginal;

        }

        /// <summary>
        /// Does nothing when the index is missing and never creates a record, so Add or SetString
        /// must run first.
        /// </summary>
        public void SetOriginal (byte nIndex, string sOriginal)
        {
            if (!StringArr.ContainsKey(nIndex) || StringArr[nIndex] == null)
                return;

            StringArr[nIndex].sOriginal =  sOriginal;
        }

        /// <summary>
        /// A record with an empty sString counts as absent and goes to Add, which then overwrites
        /// sString on that record. A new record gets zero addresses and its length from sStr; for
        /// example, "Hello" gives 5.
        /// </summary>
        public void SetString(byte nIndex, string sStr)
        {
            //Make sure the string exists
            if (GetString(nIndex) != string.Empty)
            {
                StringArr[nIndex].sString = sStr;
                return;
            }

            //If the string doesn't exist, add it
            Add(nIndex, new StringRec(sStr, 0, 0, (ushort)sStr.Length));
        }


        /// <summary>
        /// Each entry gets a new StringRec holding its text, addresses, length, original text and new
        /// index, so changes to a cloned record leave this list's record as it was.
        /// </summary>
        public Dictionary<byte, StringRec> DeepClone()
        {
            Dictionary<byte, StringRec> NewDict = new Dictionary<byte, StringRec>(StringArr.Count);
            foreach (byte nIndex in StringArr.Keys)
            {
                StringRec Rec = StringArr[nIndex];
                StringRec NewRec = new StringRec(Rec.sString, Rec.nStringPointerAddress, Rec.nStringAddress, Rec.nStringLength);
                NewRec.sOriginal = Rec.sOriginal;
                NewRec.nNewIndex = Rec.nNewIndex;
                NewDict.Add(nIndex, NewRec);
            }

            return NewDict;
        }


    }
}
