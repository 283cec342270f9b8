/*
 * Decodes a byte array into a string one byte at a time and treats a zero byte as the end of the
 * text. A fixed switch maps eighteen byte values to Polish letters. Every other byte becomes the
 * char with the same numeric value.
 */
using System;
using System.Linq;
using System.Text;

namespace pl.com.mitaria.encoding
{
    public static class MazoviaEncoding
    {
        public static string GetString(byte[] bytes)
        {
            // A null array is rejected here with an explicit NullReferenceException rather than
            // failing later on bytes.Length.
            if (bytes == null)
            {
                throw new NullReferenceException();
            }

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < bytes.Length; ++i)
            {
                byte b = bytes[i];

                // Decoding stops at the first zero byte, so {0x41, 0x00, 0x42} yields "A" and the
                // trailing byte is never read.
                if (b == 0)
                    break;

                result.Append(ByteToChar(b));
            }

            return result.ToString();
        }

        private static char ByteToChar(byte b)
        {
            switch (b)
            {
                case 0x86: return 'ą';
                case 0x8d: return 'ć';
                case 0x8f: return 'Ą';
                case 0x90: return 'Ę';
                case 0x91: return 'ę';
                case 0x92: return 'ł';
                case 0x95: return 'Ć';
                case 0x98: return 'Ś';
                case 0x9c: return 'Ł';
                case 0x9e: return 'ś';
                case 0xa0: return 'Ź';
                case 0xa1: return 'Ż';
                case 0xa2: return 'ó';
                case 0xa3: return 'Ó';
                case 0xa4: return 'ń';
                case 0xa5: return 'Ń';
                case 0xa6: return 'ź';
                case 0xa7: return 'ż';
                // Bytes not listed above map to the code point with the same number, e.g. 0x41
                // becomes 'A' and 0x80 becomes U+0080.
                default: return (char)b;
            }
        }
    }
}
