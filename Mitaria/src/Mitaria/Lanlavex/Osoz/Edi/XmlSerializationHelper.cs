using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Permissions;

namespace Mitaria.Lanlavex.Osoz.Edi
{
	/// <summary>
	/// This class provides generic methods to serialize and deserlize
	/// an object of a given type.  In addition it provides methods to
	/// Read and write the serialized object to and from an XML file.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public static class XmlSerializationHelper<T>
	{
		#region Serializer

		/// <summary>
		/// Static fields of a generic class exist once per closed type, so each T gets its own
		/// serializer, built on first access and then reused for every later call with that T.
		/// </summary>
		private static XmlSerializer serializer;
		private static XmlSerializer Serializer
		{
			get
			{
				if (serializer == null)
				{
					serializer = new XmlSerializer(typeof(T));
				}
				return serializer;
			}
		}

		#endregion

		#region Serialize Object to XML String

		/// <summary>
		/// Serializes the current object to an XML string.
		/// The T type must not be defined within another class
		/// without specifying a namespace.  Only within a 
		/// namespace, such as another class, will the XmlRoot
		/// attribute work.
		/// Finally, this method requires a public default constructor.
		/// </summary>
		/// <returns>A string containing the XML document.</returns>
		/// <param name="obj">Object must be annotated with XML schema attributes using the System.Xml.Serialization namespace</param>
		/// <param name="emptyNamespaces">To serialize an element without a namespaces without specifying a name space explicitly within the XmlElement attribute, empty namespaces must be passed in on the Serialize method. Default is false.</param>
		public static string Serialize(T obj, bool emptyNamespaces = false)
		{
			// Both are declared outside the try so the finally block can dispose whatever was
			// created before a failure. If the serializer throws, reader is still null and only
			// the stream is disposed.
			StreamReader reader = null;
			MemoryStream memoryStream = null;
			try
			{
				memoryStream = new MemoryStream();

				if (!emptyNamespaces)
				{
					//Serialize using the XmlSerializer.
					Serializer.Serialize(memoryStream, obj);
				}
				else
				{
					//Adding empty namespaces so that no namespaces will be added
					//to the serialized XML at all.  By default, the XmlSerializer
					//will add two namespace attributes with empty values.
					XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
					ns.Add("", "");

					//Serialize without adding any default namespaces.
					Serializer.Serialize(memoryStream, obj, ns);
				}

				//Rewind the stream and convert it to a string.
				memoryStream.Seek(0, SeekOrigin.Begin);
				// StreamReader detects and drops any byte order mark, so the returned string
				// starts at the XML declaration. That declaration still names the encoding used
				// for the byte form.
				reader = new StreamReader(memoryStream);
				return reader.ReadToEnd();
			}
			finally
			{
				if (reader != null) reader.Dispose();
				if (memoryStream != null) memoryStream.Dispose();
			}
		}

		#endregion

		#region Deserialize Object from XML String

		#region Try Version

		/// <summary>
		/// This is the safest method to deserialize an object from an 
		/// XML string.  It does not require that the XML is structured
		/// in the correct format, and it returns false if the deserialization
		/// fails.
		/// </summary>
		/// <param name="xml">The string of XML to parse.</param>
		/// <param name="exception">Any exception that was thrown while parsing
		/// the XML.</param>
		/// <param name="obj"></param>
		/// <returns>True if the XML was correctly parsed.  In all other cases
		/// will return false and fill the exception variable.</returns>
		public static bool Deserialize(string xml, out T obj, out Exception exception)
		{
			// Both out values are set before the attempt. On failure obj is default(T), which is
			// null for reference types, and exception holds the cause.
			exception = null;
			obj = default(T);
			try
			{
				obj = Deserialize(xml);
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		/// <summary>
		/// This is the safest method to deserialize an object from an 
		/// XML string.  It does not require that the XML is structured
		/// in the correct format, and it returns false if the deserialization
		/// fails.
		/// </summary>
		/// <param name="xml">The string of XML to parse.</param>
		/// <param name="obj"></param>
		/// <returns>True if the XML was correctly parsed.  In all other cases
		/// will return false.</returns>
		public static bool Deserialize(string xml, out T obj)
		{
			Exception exception = null;
			// The exception is discarded, so callers of this overload see only true or false.
			return Deserialize(xml, out obj, out exception);
		}

		#endregion

		/// <summary>
		/// This method is not so safe, and throws an exception if the XML
		/// is not in the correct format.
		/// </summary>
		/// <returns>A new object of type T.</returns>
		public static T Deserialize(string xml)
		{
			StringReader stringReader = null;
			try
			{
				stringReader = new StringReader(xml);
				// Default XmlReaderSettings reject a DOCTYPE, so such input throws here. A null
				// xml throws ArgumentNullException from StringReader. Any failure propagates to
				// the caller.
				return (T)XmlSerializationHelper<T>.Serializer.Deserialize(XmlReader.Create(stringReader));
			}
			finally
			{
				if (stringReader != null) stringReader.Dispose();
			}
		}

		/// <summary>
		/// This method is not so safe, and throws an exception if the XML
		/// is not in the correct format.
		/// Will be useful for older deserialization processes because this method ignores XML namespaces.
		/// </summary>
		/// <returns>A new object of type T.</returns>
		public static T DeserializeIgnoringNamespaces(string xml)
		{
			StringReader stringReader = null;
			XmlTextReader xmlTextReader = null;
			try
			{
				stringReader = new StringReader(xml);
				xmlTextReader = new XmlTextReader(stringReader);
				// A null resolver keeps external entities and DTD references from being fetched.
				xmlTextReader.XmlResolver = null;
				// With namespace handling off, xmlns declarations are read as ordinary attributes
				// and elements report no namespace URI.
				xmlTextReader.Namespaces = false; // <-- ignore namespaces
				return (T)XmlSerializationHelper<T>.Serializer.Deserialize(xmlTextReader);
			}
			finally
			{
				if (stringReader != null) stringReader.Dispose();
				if (xmlTextReader != null) xmlTextReader.Dispose();
			}
		}

		/// <summary>
		/// This method can be used when you need to pass in a custom 
		/// stream reader to deserialize an object.
		/// </summary>
		/// <returns>A new object of type T.</returns>
		public static T Deserialize(Stream s)
		{
			// The stream belongs to the caller. It is read from its current position and is not
			// rewound here.
			return (T)XmlSerializationHelper<T>.Serializer.Deserialize(s);
		}

		/// <summary>
		/// This method can be used when you need to pass in a custom 
		/// text reader to deserialize an object.
		/// </summary>
		/// <returns>A new object of type T.</returns>
		public static T Deserialize(TextReader tr)
		{
			return (T)XmlSerializationHelper<T>.Serializer.Deserialize(tr);
		}

		/// <summary>
		/// This method can be used when you need to pass in a custom 
		/// XML reader to deserialize an object.
		/// </summary>
		/// <returns>A new object of type T.</returns>
		public static T Deserialize(XmlReader xr)
		{
			return (T)XmlSerializationHelper<T>.Serializer.Deserialize(xr);
		}

		#endregion

		#region File Read/Write Helper Methods

		/// <summary>
		/// This function saves the serialized object to an XML file in a safe manner
		/// that catches the exception if some error occured and returns this exception
		/// as an out variable as well as the success status.
		/// </summary>
		/// <param name="exception"></param>
		/// <param name="obj"></param>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static bool SaveToFile(T obj, string fileName, out Exception exception)
		{
			exception = null;
			try
			{
				// Any failure becomes false, including file access errors and serialization
				// errors, and the cause is kept in exception.
				SaveToFile(obj, fileName);
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		/// <summary>
		/// This function saves the serialized object to an XML file.
		/// </summary>
		/// <param name="fileName"></param>
		public static void SaveToFile(T obj, string fileName)
		{
			StreamWriter streamWriter = null;
			try
			{
				// Serialized with default namespaces, so the file carries the xsi and xsd
				// declarations. CreateText truncates an existing file and writes UTF-8. WriteLine
				// adds a newline after the document.
				string xmlString = Serialize(obj);
				FileInfo file = new FileInfo(fileName);
				streamWriter = file.CreateText();
				streamWriter.WriteLine(xmlString);
				// Close flushes the text to disk. The Dispose in finally repeats it without
				// effect, and it still runs if file creation throws.
				streamWriter.Close();
			}
			finally
			{
				if (streamWriter != null) streamWriter.Dispose();
			}
		}

		/// <summary>
		/// This function is a safe way to load and deserialize an object from given
		/// XML filename.  The success status is returned. If an exception
		/// occurs, it is returned in an out variable.
		/// </summary>
		/// <param name="exception"></param>
		/// <param name="obj"></param>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static bool LoadFromFile(string fileName, out T obj, out Exception exception)
		{
			exception = null;
			obj = default(T);
			try
			{
				// A missing file, unreadable text or XML that does not match T all end here as
				// false, with obj left at default(T).
				obj = LoadFromFile(fileName);
				return true;
			}
			catch (Exception ex)
			{
				exception = ex;
				return false;
			}
		}

		/// <summary>
		/// This function is a safe way to load and deserialize an object from given
		/// XML filename.  It returns false if the file could not be loaded or parsed.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static bool LoadFromFile(string fileName, out T obj)
		{
			Exception exception = null;
			return LoadFromFile(fileName, out obj, out exception);
		}

		/// <summary>
		/// This function loads an object previously serialized to an XML file.
		/// You can pick whichever deserialisation method fits best and pass is as the parameter.
		/// Will be useful for older deserialization processes because this method ignores XML namespaces.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="ignoreNamespacesOnDeserialization"></param>
		/// <returns></returns>
		public static T LoadFromFile(string fileName, bool ignoreNamespacesOnDeserialization = false)
		{
			FileStream filestream = null;
			StreamReader streamReader = null;
			try
			{
				// FileMode.Open requires an existing file. The whole text is read and both handles
				// are closed before parsing, so the file is not held open during deserialization.
				filestream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				streamReader = new StreamReader(filestream);
				string xmlString = streamReader.ReadToEnd();
				streamReader.Close();
				filestream.Close();
				// The default path keeps namespaces, so the root must match the namespace in T's
				// XmlRoot. Namespace-free reading is chosen per call.
				if (ignoreNamespacesOnDeserialization) {
					return DeserializeIgnoringNamespaces(xmlString);
				}
				return Deserialize(xmlString);
			}
			finally
			{
				if (filestream != null) filestream.Dispose();
				if (streamReader != null) streamReader.Dispose();
			}
		}

		#endregion

	}
}
