/*
 * Compresses data into the GZip format with System.IO.Compression, in three overloads that take a
 * stream, a string or a byte array and return a stream, a Base64 string or a byte array. Each
 * overload writes the input through a GZipStream into a MemoryStream and reads the compressed
 * bytes back only after the GZipStream has been disposed or closed, because the GZip trailer is
 * written only then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

#region Do kompresji 7Zip
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.BZip2;
using zlib = ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
#endregion

namespace Wspolny.Logika.Kompresja
{
    /// <summary>
    /// Klasa do kompresj i dekompresji przy użyciu GZip
    /// </summary>
    public class GZipHelper
    {
        /// <summary>
        /// Kompresuje dane z wejściowego streamu
        /// </summary>
        /// <param name="input">Wejściowy strumień</param>
        /// <returns></returns>
        public static Stream KompresujDoGZip(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Copies the input from its current position to its end; the input stream is
                // neither rewound nor closed here.
                input.CopyTo(ms);
                byte[] byteArray = ms.ToArray();

                MemoryStream output = new MemoryStream();
                // leaveOpen is true so that output stays usable after the using block disposes
                // gzip, and that disposal flushes the compressed data and trailer into output.
                using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionMode.Compress, true))
                {
                    gzip.Write(byteArray, 0, byteArray.Length);
                }

                // Rewound so the caller reads the compressed data from the first byte; the caller
                // owns the returned stream and must dispose it.
                output.Position = 0;
                return output;
            }
        }
        /// <summary>
        /// Kompresuje tekst
        /// </summary>
        /// <param name="text">Cały podany tekst</param>
        /// <returns></returns>
        public static string KompresujDoGZip(string text)
        {
            byte[] encoded = System.Text.Encoding.UTF8.GetBytes(text);

            MemoryStream output = new MemoryStream();
            using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionMode.Compress, true))
            {
                gzip.Write(encoded, 0, encoded.Length);
            }

            output.Position = 0;

            // read to a byte[]
            byte[] buffer = new byte[output.Length];
            output.Read(buffer, 0, buffer.Length);

            // Base64 makes the binary GZip data safe to carry as text, so undoing it takes Base64
            // decoding, then GZip decompression, then UTF-8 decoding.
            return Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// Kompresuje dane
        /// </summary>
        /// <param name="input">Dane do skompresowania</param>
        /// <returns></returns>
        public static byte[] KompresujDoGZip(byte[] input)
        {
            using (MemoryStream FMStream = new MemoryStream())
            {
                using (System.IO.Compression.GZipStream CompressedStream = new System.IO.Compression.GZipStream(FMStream, System.IO.Compression.CompressionMode.Compress))
                {
                    CompressedStream.Write(input, 0, input.Length);
                    // Close writes the GZip trailer; it also closes FMStream because leaveOpen is
                    // not set, but MemoryStream.ToArray still returns the contents of a closed
                    // stream.
                    CompressedStream.Close();
                    return FMStream.ToArray();
                }
            }
        }
    }
}
