/*
 * Translates text between UTF-16 characters and the single-byte code pages named by the fields,
 * one character or byte at a time. Every conversion uses four parallel tables of 18 entries that
 * share index positions. A value found at index j in one table maps to the entry at index j in
 * another. Values at or below 0x7F pass through unchanged, listed values above it are swapped by
 * table lookup, and any other value becomes the fallback 0x3F. The array, string and file methods
 * only loop over these per-value helpers, and no method writes the tables.
 */
using System;
using System.Text;
using System.IO;

namespace pl.com.mitaria.encoding
{
    public class UnicodeConverter
    {
        /// <summary>
        /// The four tables must stay index-aligned and equal in length. Adding, removing or
        /// reordering an entry in one table without the others shifts every later mapping. Lookups
        /// use Array.IndexOf, so only the first occurrence of a value is ever matched.
        /// </summary>
        private ushort[] fUNICODE = new ushort[] {0x0105, 0x0107, 0x0119, 0x0142, 0x0144, 0x00f3, 0x015b, 0x017c, 
                                                  0x017a, 0x0104, 0x0106, 0x0118, 0x0141, 0x0143, 0x00d3, 0x015a,
                                                  0x017b, 0x0179}; 
        private byte[] fISO8859 = new byte[]{(byte)177, (byte)230, (byte)234, (byte)179, (byte)241, (byte)243, 
                                       (byte)182, (byte)191, (byte)188, (byte)161, (byte)198, (byte)202, 
                                       (byte)163, (byte)209, (byte)211, (byte)166, (byte)175, (byte)172};
        private byte[] fWIN1250 = new byte[] {(byte)185, (byte)230, (byte)234, (byte)179, (byte)241, (byte)243, 
                                        (byte)156, (byte)191, (byte)159, (byte)165, (byte)198, (byte)202, 
                                        (byte)163, (byte)209, (byte)211, (byte)140, (byte)175, (byte)143};
        private byte[] fMazowia = new byte[] {(byte)134, (byte)141, (byte)145, (byte)146, (byte)164, (byte)162, 
                                        (byte)158, (byte)167, (byte)166, (byte)143, (byte)149, (byte)144, 
                                        (byte)156, (byte)165, (byte)163, (byte)152, (byte)161, (byte)160};
        
        /// <summary>
        /// Finds the UTF-16 value in fUNICODE and returns the byte at the same index of fISO8859.
        /// For example, 0x0105 sits at index 0, so the result is 177.
        /// </summary>
        private byte ValueUnicodeToIso2(ushort aUnicodeValue) 
        {
            byte DEFAULT_COVERT = 0x3F;

            byte out0;
            int j;

            // Anything up to 0x7F skips the table and is returned as is.
            if ((int)aUnicodeValue > 0x7f) 
            {
                j = Array.IndexOf(fUNICODE, aUnicodeValue);

                if (j != -1) 
                {
                    out0 = fISO8859[j];
                } 
                else 
                {
                    out0 = DEFAULT_COVERT;
                }
            } 
            else 
            {
                out0 = (byte)aUnicodeValue;
            }
            return out0;
        }

        /// <summary>
        /// Works in reverse of ValueUnicodeToIso2: a byte above 0x7F is searched in fISO8859, and
        /// its index picks the fUNICODE entry. So 177 yields 0x0105, while an unlisted byte such as
        /// 128 yields 0x3F.
        /// </summary>
        private ushort ValueIso2ToUnicode(byte aIso2Value) 
        {
            ushort DEFAULT_COVERT = 0x3F;

            ushort out0;
            int j;

            if ((int)aIso2Value > 0x7f) 
            {
                j = Array.IndexOf(fISO8859, aIso2Value);

                if (j != -1) 
                {
                    out0 = fUNICODE[j];
                } 
                else 
                {
                    out0 = DEFAULT_COVERT;
                }
            } 
            else 
            {
                out0 = aIso2Value;
            }
            return out0;
        }

        /// <summary>
        /// Does the same lookup as ValueUnicodeToIso2 but reads fWIN1250, so 0x0105 yields 185.
        /// Characters outside the table, including any above 0xFF, yield 0x3F.
        /// </summary>
        public byte ValueUnicodeToWin1250(ushort aUnicodeValue) 
        {
            byte DEFAULT_COVERT = 0x3F;

            byte out0;
            int j;

            if ((int)aUnicodeValue > 0x7f) 
            {
                j = Array.IndexOf(fUNICODE, aUnicodeValue);

                if (j != -1) 
                {
                    out0 = fWIN1250[j];
                } 
                else 
                {
                    out0 = DEFAULT_COVERT;
                }
            } 
            else 
            {
                out0 = (byte)aUnicodeValue;
            }
            return out0;
        }

        /// <summary>
        /// Searches fWIN1250 and returns the fUNICODE entry at the match. 156 is at index 6, so the
        /// result is 0x015b.
        /// </summary>
        public ushort ValueWin1250ToUnicode(byte aWin1250Value) 
        {
            ushort DEFAULT_COVERT = 0x3F;

            ushort out0;
            int j;

            if ((int)aWin1250Value > 0x7f) 
            {
                j = Array.IndexOf(fWIN1250, aWin1250Value);

                if (j != -1) 
                {
                    out0 = fUNICODE[j];
                } 
                else 
                {
                    out0 = DEFAULT_COVERT;
                }
            } 
            else 
            {
                out0 = aWin1250Value;
            }
            return out0;
        }

        /// <summary>
        /// Maps directly between the two byte tables without passing through fUNICODE. For example,
        /// 134 is fMazowia[0], so the result is fWIN1250[0], which is 185.
        /// </summary>
        public byte ValueMazowiaToWin1250(ushort aMazowiaValue) 
        {
            byte DEFAULT_COVERT = 0x3F;

            byte out0;
            int j;

            if ((int)aMazowiaValue > 0x7f) 
            {
                // The parameter is a ushort while the table holds bytes, so values above 0xFF go
                // straight to the fallback. A plain cast would keep only the low byte, and 0x0186
                // would then wrongly match 134 at index 0.
                j = aMazowiaValue <= 0xff ? Array.IndexOf(fMazowia, (byte)aMazowiaValue) : -1;

                if (j != -1) 
                {
                    out0 = fWIN1250[j];
                } 
                else 
                {
                    out0 = DEFAULT_COVERT;
                }
            } 
            else 
            {
                out0 = (byte)aMazowiaValue;
            }
            return out0;
        }

        /// <summary>
        /// Mirrors ValueMazowiaToWin1250: 185 is found at fWIN1250[0], which returns fMazowia[0],
        /// or 134.
        /// </summary>
        public byte ValueWin1250ToMazowia(ushort aWin1250Value) 
        {
            byte DEFAULT_COVERT = 0x3F;

            byte out0;
            int j;

            if ((int)aWin1250Value > 0x7f) 
            {
                j = aWin1250Value <= 0xff ? Array.IndexOf(fWIN1250, (byte)aWin1250Value) : -1;

                if (j != -1) 
                {
                    out0 = fMazowia[j];
                } 
                else 
                {
                    out0 = DEFAULT_COVERT;
                }
            } 
            else 
            {
                out0 = (byte)aWin1250Value;
            }
            return out0;
        }

        /// <summary>
        /// Produces one byte per input char, so the result length always equals the input length. A
        /// null array throws on the Length access.
        /// </summary>
        public byte[] UnicodeToIso2(char[] aUnicodeChars)
        {
            byte[] result = new byte[aUnicodeChars.Length];
            for(int l=0; l<aUnicodeChars.Length; l++)
            {
                result[l] = ValueUnicodeToIso2(aUnicodeChars[l]);
            }
            return result;
        }

        /// <summary>
        /// Produces one char per byte. Returned chars above 0x7F are only fUNICODE entries or 0x3F.
        /// </summary>
        public char[] Iso2ToUnicode(byte[] aIso2Bytes)
        {
            char[] result = new char[aIso2Bytes.Length];
            for(int l=0; l<aIso2Bytes.Length; l++)
            {
                result[l] = (char)ValueIso2ToUnicode(aIso2Bytes[l]);
            }
            return result;
        }

        public byte[] UnicodeToWin1250(char[] aUnicodeChars)
        {
            byte[] result = new byte[aUnicodeChars.Length];
            for(int l=0; l<aUnicodeChars.Length; l++)
            {
                result[l] = ValueUnicodeToWin1250(aUnicodeChars[l]);
            }
            return result;
        }        

        public char[] Win1250ToUnicode(byte[] aWin1250Bytes)
        {
            char[] result = new char[aWin1250Bytes.Length];
            for (int l = 0; l < aWin1250Bytes.Length; l++)
            {
                result[l] = (char)ValueWin1250ToUnicode(aWin1250Bytes[l]);
            }
            return result;
        }

        /// <summary>
        /// Writes the converted text to a newly created or truncated file as UTF-8 without a byte
        /// order mark. It returns the still-open stream, so the caller owns it and must dispose it.
        /// </summary>
        public FileStream Win1250ToUnicodeFile(byte[] aWin1250Bytes, string FilePath)
        {
            FileStream fileStream = new FileStream(FilePath, FileMode.Create);

            // The final true argument keeps fileStream open when the writer is disposed. Without
            // it, the returned stream would already be closed. 1024 is the writer's buffer size.
            using (StreamWriter sw = new StreamWriter(fileStream, new UTF8Encoding(false), 1024, true))
            {
                for (int l = 0; l < aWin1250Bytes.Length; l++)
                {
                    sw.Write((char)ValueWin1250ToUnicode(aWin1250Bytes[l]));
                }
                sw.Flush();
            }
            
            // Rewinds after writing so a caller reading the returned stream starts at the first
            // byte rather than at the end of the file.
            fileStream.Seek(0, SeekOrigin.Begin);

            return fileStream;
        }

 

        public byte[] UnicodeToIso2(String aUnicodeString)
        {
            return UnicodeToIso2(aUnicodeString.ToCharArray());
        }

        public byte[] UnicodeToWin1250(String aUnicodeString)
        {
            return UnicodeToWin1250(aUnicodeString.ToCharArray());
        }

        /// <summary>
        /// The returned string carries Win1250 byte values as chars, one per input char. For
        /// example, 0x0105 becomes char 185, so the result is not readable Unicode text.
        /// </summary>
        public String UnicodeToWin1250String(String aUnicodeString)
        {
            char[] UnicodeChars = aUnicodeString.ToCharArray();
            StringBuilder result = new StringBuilder(UnicodeChars.Length);
            for(int l=0; l < UnicodeChars.Length; l++)
            {
                result.Append((char)ValueUnicodeToWin1250(UnicodeChars[l]));
            }
            return result.ToString();
        }

        /// <summary>
        /// Expects a string shaped like the output of UnicodeToWin1250String, with one byte value
        /// per char.
        /// </summary>
        public String Win1250ToString(String aUnicodeString)
        {
            char[] UnicodeChars = aUnicodeString.ToCharArray();
            StringBuilder result = new StringBuilder(UnicodeChars.Length);
            for (int l = 0; l < UnicodeChars.Length; l++)
            {
                // The cast keeps only the low byte of each char, so a char above 0xFF is looked up
                // by that low byte alone.
                result.Append((char)ValueWin1250ToUnicode((byte)UnicodeChars[l]));
            }
            return result.ToString();
        }        

        /// <summary>
        /// Input chars are taken to hold Mazowia byte values, and output chars hold Win1250 byte
        /// values. Any char above 0xFF becomes 0x3F.
        /// </summary>
        public String MazowiaToWin1250String(String aMazowiaString)
        {
            char[] MazowiaChars = aMazowiaString.ToCharArray();
            StringBuilder result = new StringBuilder(MazowiaChars.Length);
            for(int l=0; l < MazowiaChars.Length; l++)
            {
                result.Append((char)ValueMazowiaToWin1250(MazowiaChars[l]));
            }
            return result.ToString();
        }

        /// <summary>
        /// Input chars hold Win1250 byte values, and output chars hold Mazowia byte values, so 185
        /// becomes 134.
        /// </summary>
        public String Win1250ToMazowiaString(String aWin1250String)
        {
            char[] Win1250Chars = aWin1250String.ToCharArray();
            StringBuilder result = new StringBuilder(Win1250Chars.Length);
            for(int l=0; l < Win1250Chars.Length; l++)
            {
                result.Append((char)ValueWin1250ToMazowia(Win1250Chars[l]));
            }
            return result.ToString();
        }

        /// <summary>
        /// Converts in two passes through Win1250: 0x0105 becomes 185 and then 134. A character
        /// with no table entry becomes 0x3F in the first pass, and 0x3F is at or below 0x7F, so the
        /// second pass keeps it.
        /// </summary>
        public String UnicodeToMazowiaString(String aUnicode)
        {
            byte[] win1250Bytes = UnicodeToWin1250(aUnicode);
            
            StringBuilder result = new StringBuilder(win1250Bytes.Length);
            for (int l = 0; l < win1250Bytes.Length; l++)
            {
                result.Append((char)ValueWin1250ToMazowia(win1250Bytes[l]));
            }
            return result.ToString();

        }

    }

}
