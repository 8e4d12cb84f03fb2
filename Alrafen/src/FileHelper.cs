using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace Alrafen
{
	///<summary> Clase encargada de guardar los objetos en archivos XML, opcionalmente comprimidos.</summary>
	public sealed class FileHelper{
	
		///<summary> Método encargado de guardar el objeto.</summary>
		public static void Save<T>(T tobject,string path,bool compress = false)
		{
			//Initialize the XMLSerializer object using the type of object you pass in
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			
			// and an Unicode encoding
			Encoding encoding = Encoding.UTF8;

			// Create a file for writing
			using (FileStream fStream = new FileStream(path, FileMode.Create))
			{
				// The compressed file is a gzip stream around the XML text, which Load finds by
				// its header bytes and not by this flag.
				if ( compress )
				{
					using (GZipStream compressStream = new GZipStream(fStream, CompressionMode.Compress))
					{
						//we need to transform the FileStream with the Serializer, we need a StreamWriter obj
						using (StreamWriter wstream = new StreamWriter(compressStream,encoding))
							serializer.Serialize(wstream,tobject);		
					}
				}
				else
				{
					//we need to transform the FileStream with the Serializer, we need a StreamWriter obj
					using (StreamWriter wstream = new StreamWriter(fStream,encoding))
						serializer.Serialize(wstream,tobject);
				}
			}		
		}

		///<summary> Método encargado de cargar el objeto.</summary>
		public static T Load<T>(string path)
		{
			//Initialize the XMLSerializer object using the type of object you pass in
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			
			// and an Unicode encoding
		    Encoding encoding = Encoding.UTF8;

			// DTDs are ignored and no resolver is set, so the XML reader does not fetch external
			// entities or definitions.
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.XmlResolver = null;

			// Open a file for reading and an automatic encoding detection
			using (FileStream fStream = new FileStream(path, FileMode.Open))
			{
                //////
                //We should check if the stream is compressed
                //we read a couple of bytes to make a slight check
                bool compressed;
                // ReadByte returns -1 past the end, so a file shorter than three bytes is read as
                // uncompressed XML.
                int prb1 = fStream.ReadByte();
                int prb2 = fStream.ReadByte();
                int prb3 = fStream.ReadByte();
                // The bytes 1F 8B 08 are the gzip magic number followed by the deflate method. A
                // plain XML file never starts with them.
                compressed = prb1 == 0x1f && prb2 == 0x8b && prb3 == 0x08;
                // Rewind so the chosen reader sees the file from its first byte, header included.
                fStream.Position = 0;

                if (compressed)
                {
                    // Closing the GZipStream also closes the FileStream beneath it.
                    using (GZipStream compressStream = new GZipStream(fStream, CompressionMode.Decompress))
                    {
                        //At this point we need a StreamReader, we pass the streams that we want the reader to use to handle the file
                        using (StreamReader rstream = new StreamReader(compressStream, encoding))
                        using (XmlReader xmlReader = XmlReader.Create(rstream, settings))
                            return (T)serializer.Deserialize(xmlReader);
                    }
                }
                else
                {
                    //At this point we need a StreamReader, we pass the streams that we want the reader to use to handle the file
                    using (StreamReader rstream = new StreamReader(fStream, encoding))
                    using (XmlReader xmlReader = XmlReader.Create(rstream, settings))
                        return (T)serializer.Deserialize(xmlReader);
                }
				
			}
				
		}
		
	}
}
