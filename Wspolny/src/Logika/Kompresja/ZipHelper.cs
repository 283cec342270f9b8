/*
 * Wraps SharpZipLib to build and read single-entry zip archives in memory and to extract a zip
 * file to a folder. The byte-array helpers copy their input into a MemoryStream, pass it to a
 * Kompresuj or Dekompresuj overload and return the resulting bytes. The stream overloads leave
 * their output open and rewound, so callers can read it at once.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;

namespace Wspolny.Logika.Kompresja
{
	public class ZipHelper
	{
		/// <summary>
		/// Compresses at level 9 through the overload that takes an explicit level.
		/// </summary>
		public static byte[] KompresujDoZip(byte[] aDaneWej, string aNazwaWej = "byteArray")
		{
			using (MemoryStream ms = new MemoryStream(aDaneWej))
			{
				return Kompresuj(ms, aNazwaWej, 9).ToArray();
			}
		}
		public static byte[] DekompresujZip(byte[] aDaneWej)
		{
			using (MemoryStream ms = new MemoryStream(aDaneWej))
			{
				return Dekompresuj(ms, "byteArray").ToArray();
			}
		}

		/// <summary>
		/// Overwrites existing files without asking, applies no file or directory filter, and
		/// restores entry timestamps but not file attributes.
		/// </summary>
		public static void DekompresujPlik(string aSciezkaZip, string aSciezkaDocelowa)
		{
			FastZip fastZip = new FastZip();
			fastZip.ExtractZip(aSciezkaZip, aSciezkaDocelowa, FastZip.Overwrite.Always, null,
				null, null, true, false);
		}

		public static MemoryStream Kompresuj(Stream aWejscie, string aNazwaWej, int? aStopienKompresji = null)
		{
			MemoryStream outputMemStream = new MemoryStream();
			ZipOutputStream zipStream = new ZipOutputStream(outputMemStream);
			// With no level given, the archive uses level 3; unlike the other overloads, this one
			// reads from the input's current position.
			if (aStopienKompresji.HasValue)
				zipStream.SetLevel(aStopienKompresji.Value);
			else
				zipStream.SetLevel(3);

			ZipEntry newEntry = new ZipEntry(aNazwaWej);
			newEntry.DateTime = DateTime.Now;

			zipStream.PutNextEntry(newEntry);

			StreamUtils.Copy(aWejscie, zipStream, new byte[65535]);
			zipStream.CloseEntry();

			// Setting IsStreamOwner to false lets Close finish the archive without closing
			// outputMemStream, which is then rewound for the caller.
			zipStream.IsStreamOwner = false;
			zipStream.Close();
			outputMemStream.Position = 0;

			return outputMemStream;
		}

		public static MemoryStream Kompresuj(MemoryStream aWejscie, string aNazwaWej)
		{
			MemoryStream outputMemStream = new MemoryStream();
			ZipOutputStream zipStream = new ZipOutputStream(outputMemStream);

			try
			{
				zipStream.SetLevel(9);
				// Zip64 is turned off, so the archive uses the classic format, and the input is
				// rewound so that its whole content is compressed whatever its position.
				zipStream.UseZip64 = UseZip64.Off;
				ZipEntry newEntry = new ZipEntry(aNazwaWej);
				newEntry.CompressionMethod = CompressionMethod.Deflated;
				newEntry.DateTime = DateTime.Now;

				zipStream.PutNextEntry(newEntry);

				aWejscie.Position = 0;
				StreamUtils.Copy(aWejscie, zipStream, new byte[65535]);
			}
			finally
			{
				zipStream.CloseEntry();
				zipStream.IsStreamOwner = false;
				zipStream.Close();
				outputMemStream.Position = 0;
			}
			return outputMemStream;
		}

		public static MemoryStream Kompresuj(Stream aWejscie, string aNazwaWej)
		{
			MemoryStream outputMemStream = new MemoryStream();
			ZipOutputStream zipStream = new ZipOutputStream(outputMemStream);

			try
			{
				zipStream.SetLevel(9);
				zipStream.UseZip64 = UseZip64.Off;
				ZipEntry newEntry = new ZipEntry(aNazwaWej);
				newEntry.CompressionMethod = CompressionMethod.Deflated;
				newEntry.DateTime = DateTime.Now;

				zipStream.PutNextEntry(newEntry);

				aWejscie.Position = 0;
				StreamUtils.Copy(aWejscie, zipStream, new byte[65535]);
			}
			finally
			{
				zipStream.CloseEntry();
				zipStream.IsStreamOwner = false;
				zipStream.Close();
				outputMemStream.Position = 0;
			}
			return outputMemStream;
		}

		/// <summary>
		/// Appends the content of every entry, in archive order, to one output stream, so a
		/// multi-entry archive comes back as its files joined end to end.
		/// </summary>
		public static MemoryStream Dekompresuj(Stream aWejscie, string aNazwaWej)
		{
			MemoryStream outputMemStream = new MemoryStream();
			ZipInputStream zipStream = new ZipInputStream(aWejscie);
			ZipEntry entry = zipStream.GetNextEntry();
			while (entry != null)
			{
				StreamUtils.Copy(zipStream, outputMemStream, new byte[65535]);
				entry = zipStream.GetNextEntry();
			}
			zipStream.IsStreamOwner = false;
			zipStream.Close();
			outputMemStream.Position = 0;
			return outputMemStream;
		}
	}
}
