/*
 * Builds a compressed copy of sOriginal one step at a time. The caller holds a position in
 * sOriginal and tries symbols through Replace or ReplaceRange, and uses CopySymbol when nothing
 * matches to pass one character through unchanged. Each match appends the alphabet byte, if
 * nonzero, and the symbol byte as chars to sCompressed, then moves the position past the matched
 * text. TransForm supplies each symbol's text by font, alphabet and symbol, so TransForm and
 * sOriginal must be set before the first call.
 */
using System;

namespace Temporal_Flux
{
    class StringReplacer
    {
        //Vars
        public string sOriginal;
        public string sCompressed = "";
        public byte nFont;
        public TranslationForm TransForm;

        public bool Replace(ref ushort nIndex, byte nAlphabet, byte nSymbol)
        {
            //Try to replace it
            String sCheck = TransForm.GetDictVal(nFont, nAlphabet, nSymbol);
            if (sCheck.Length != 0)
            {
                if (sCheck.Length <= (sOriginal.Length - nIndex) &&
                    sOriginal.Substring(nIndex, sCheck.Length) == sCheck)
                {
                    //Log the symbol
                    if (nAlphabet != 0x00)
                        sCompressed += (char)nAlphabet;

                    sCompressed += (char)nSymbol;

                    nIndex += (ushort)sCheck.Length;

                    return true;
                }
                else if (sCheck.Length - 2 <= (sOriginal.Length - nIndex) && 
                         nFont == 0x00 && nAlphabet == 0x00 && nSymbol > 0x05 && nSymbol < 0x0D &&
                         sOriginal.Substring(nIndex, sCheck.Length - 2) + "\r\n" == sCheck)
                {
                    //Log the symbol
                    if (nAlphabet != 0x00)
                        sCompressed += (char)nAlphabet;

                    sCompressed += (char)nSymbol;

                    // Font 0, alphabet 0 and symbols 0x06–0x0C also match text that lacks the
                    // entry's trailing \r\n. The position then moves by sCheck.Length - 2; for
                    // example, "Hi\r\n" matching "Hi" moves it by 2.
                    nIndex += (ushort)(sCheck.Length - 2);

                    return true;
                }
            }
            return false;
        }

        public bool ReplaceRange(ref ushort nIndex, byte nAlphabet, byte nSymStart, byte nSymEnd)
        {
            // i is a ushort, so an nSymEnd of 0xFF can still end the loop at 256. The first symbol
            // that matches wins, which gives lower symbols priority.
            ushort i = nSymStart;

            for (; i < nSymEnd + 1; i++)
            {
                if (Replace(ref nIndex, nAlphabet, (byte)i))
                {
                    break;
                }
            }

            // If i is still within the range then the sym was replaced successfully
            if (i < (nSymEnd + 1))
            {
                return true;
            }
            else
                return false;
        }


        public void CopySymbol(ref ushort nIndex)
        {
            sCompressed += sOriginal[nIndex];
            nIndex++;
        }
    }
}
