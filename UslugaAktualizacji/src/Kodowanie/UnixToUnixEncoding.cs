/*
 * Converts bytes to and from the uuencode line format. Koduj splits each 3-byte group into four
 * 6-bit values and writes them through UUEncMap, in lines of at most 45 input bytes, each led by a
 * character that encodes its byte count and ended by Environment.NewLine. Dekoduj reverses this
 * line by line: it reads the count character, turns each 4 characters back into 3 bytes by
 * subtracting 32 and masking to 6 bits, then skips to the next line. Both methods read
 * input.Length, so input must be a stream that reports its length.
 */
namespace UslugaAktualizacji.Kodowanie
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Provides methods for encoding and decoding streams between UNIX and Windows formats.
    /// </summary>
    public static class UnixToUnixEncoding
    {
        /// <summary>
        /// Indexed by a 6-bit value from 0 to 63; Koduj also indexes it with a line's byte count,
        /// which is at most 45.
        /// </summary>
        private static readonly Byte[] UUEncMap = {
															96, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45,
															46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60,
															61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75,
															76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90,
															91, 92, 93, 94, 95
														  };

        /// <summary>
        /// Decodes the data from the <paramref name="input"/> stream and writes it to the <paramref name="output"/> stream.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <param name="output">The output stream.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="input"/> or <paramref name="output"/> is <see langword="null"/>.</exception>
        public static void Dekoduj(Stream input, Stream output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            if (input.Length == 0)
                return;

            // Running total of decoded bytes across all lines that is never reset, so each line's
            // limit rl is this total plus the line's count.
            long readLen = 0;
            Int32 ch = input.ReadByte();
            Byte bufin0, bufin1, bufin2;
            while (ch >= 0)
            {
                int chlen = (Byte)((ch - 32) & 0x3F);
                long rl = (readLen + chlen);
                if (rl > 2)
                {
                    // Full groups: each pass reads four characters and writes three bytes. For
                    // example, a count of 5 from a total of 0 makes one pass (readLen becomes 3),
                    // and the tail below writes the other 2 bytes.
                    for (; readLen < (rl - 2); readLen += 3)
                    {
                        bufin0 = (Byte)((input.ReadByte() - 32) & 0x3F);
                        bufin1 = (Byte)((input.ReadByte() - 32) & 0x3F);
                        bufin2 = (Byte)((input.ReadByte() - 32) & 0x3F);
                        Byte bufin3 = (Byte)((input.ReadByte() - 32) & 0x3F);

                        // Rebuilds the bytes as 6+2, 4+4 and 2+6 bits; the & 0xFF drops bits
                        // shifted past a byte by the int arithmetic.
                        output.WriteByte((Byte)((((bufin0 << 2) & 0xFF) | ((bufin1 >> 4) & 0x3))));
                        output.WriteByte((Byte)((((bufin1 << 4) & 0xFF) | ((bufin2 >> 2) & 0xF))));
                        output.WriteByte((Byte)((((bufin2 << 6) & 0xFF) | (bufin3 & 0x3F))));
                    }
                }
                // Handles one or two leftover bytes: two characters give the first byte and a
                // third gives the second. Any padding character after them is left for the line
                // skip below.
                if (readLen < rl)
                {
                    bufin0 = (Byte)((input.ReadByte() - 32) & 0x3F);
                    bufin1 = (Byte)((input.ReadByte() - 32) & 0x3F);
                    output.WriteByte((Byte)((((bufin0 << 2) & 0xFF) | ((bufin1 >> 4) & 0x3))));
                    readLen++;
                    if (readLen < rl)
                    {
                        bufin2 = (Byte)((input.ReadByte() - 32) & 0x3F);
                        output.WriteByte((Byte)((((bufin1 << 4) & 0xFF) | ((bufin2 >> 2) & 0xF))));
                        readLen++;
                    }
                }

                //Read End Of Encoding CRs, LFs
                do { ch = input.ReadByte(); } while ((ch >= 0) && ((ch) != 0x0a && ch != 0x0d));
                // The previous loop discards unread characters up to the line break. This loop
                // skips the whole CR/LF run and leaves ch at the next line's count character, or
                // at -1 at end of stream, which ends the outer loop.
                do { ch = input.ReadByte(); } while ((ch >= 0) && ((ch) == 0x0a || ch == 0x0d));
            }
        }

        /// <summary>
        /// Encodes the data from the <paramref name="input"/> stream and writes it to the <paramref name="output"/> stream.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <param name="output">The output stream.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="input"/> or <paramref name="output"/> is <see langword="null"/>.</exception>
        public static void Koduj(Stream input, Stream output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            // The byte count comes from Length, not from the bytes remaining, so input is expected
            // to be positioned at its start.
            long length = input.Length;
            if (length == 0)
                return;

            Int32 readLen = 0;
            // Because 45 is a multiple of 3, the group loop ends exactly at the line boundary.
            int lineLength = 45; //+= M chars
            byte[] newLine = Encoding.ASCII.GetBytes(Environment.NewLine);
            UInt32 bufin0, bufin1, bufin2;

            // Only lines strictly shorter than the total are written here, so the last line always
            // gets 1 to 45 bytes. For example, a length of 100 gives two 45-byte lines and a
            // 10-byte tail, while a length of 45 goes entirely to the tail.
            while (readLen + lineLength < length)
            {
                output.WriteByte(UUEncMap[lineLength]);
                for (int end = (Int32)readLen + lineLength; readLen < end; readLen += 3)
                {
                    bufin0 = (Byte)input.ReadByte();
                    bufin1 = (Byte)input.ReadByte();
                    bufin2 = (Byte)input.ReadByte();
                    output.WriteByte(UUEncMap[(bufin0 >> 2) & 0x3F]);
                    // The low 2 bits of the first byte sit above the high 4 bits of the second,
                    // and the next value takes the second byte's low 4 bits and the third byte's
                    // top 2.
                    output.WriteByte(UUEncMap[((bufin0 << 4) & 0x3F) | ((bufin1 >> 4) & 0xF)]);
                    output.WriteByte(UUEncMap[((bufin1 << 2) & 0x3F) | ((bufin2 >> 6) & 0x3)]);
                    output.WriteByte(UUEncMap[bufin2 & 0x3F]);
                }
                for (int i = 0; i < newLine.Length; i++)
                    output.WriteByte(newLine[i]);
            }
            output.WriteByte(UUEncMap[length - readLen]);
            for (; (readLen + 2) < length; readLen += 3)
            {
                bufin0 = (Byte)input.ReadByte();
                bufin1 = (Byte)input.ReadByte();
                bufin2 = (Byte)input.ReadByte();
                output.WriteByte(UUEncMap[(bufin0 >> 2) & 0x3F]);
                output.WriteByte(UUEncMap[((bufin0 << 4) & 0x3F) | ((bufin1 >> 4) & 0xF)]);
                output.WriteByte(UUEncMap[((bufin1 << 2) & 0x3F) | ((bufin2 >> 6) & 0x3)]);
                output.WriteByte(UUEncMap[bufin2 & 0x3F]);
            }
            // With two bytes left, three data characters are written plus UUEncMap[0] as padding;
            // with one byte left, two data characters plus two paddings. In the 10-byte tail,
            // three groups take 9 bytes and the one-byte branch runs.
            if (readLen < (length - 1))
            {
                bufin0 = (Byte)input.ReadByte();
                bufin1 = (Byte)input.ReadByte();
                output.WriteByte(UUEncMap[(bufin0 >> 2) & 0x3F]);
                output.WriteByte(UUEncMap[((bufin0 << 4) & 0x3F) | ((bufin1 >> 4) & 0xF)]);
                output.WriteByte(UUEncMap[(bufin1 << 2) & 0x3F]);
                output.WriteByte(UUEncMap[0]);
            }
            else if (readLen < length)
            {
                bufin0 = (Byte)input.ReadByte();
                output.WriteByte(UUEncMap[(bufin0 >> 2) & 0x3F]);
                output.WriteByte(UUEncMap[(bufin0 << 4) & 0x3F]);
                output.WriteByte(UUEncMap[0]);
                output.WriteByte(UUEncMap[0]);
            }
            for (int i = 0; i < newLine.Length; i++)
                output.WriteByte(newLine[i]);
        }
    }
}
