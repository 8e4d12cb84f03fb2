using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Alrafen
{
	public static class StringHelper
	{
		/// <summary>
		/// 64-bit FNV-1a over the UTF-16 code units: the same in every process and on every machine.
		/// </summary>
		public static ulong Hash(this string text)
		{
			ulong hash = 14695981039346656037UL;
			foreach (char c in text)
			{
				hash ^= c;
				hash *= 1099511628211UL;
			}
			return hash;
		}

		/// <summary>
		/// The object as XML text, through XmlSerializer.
		/// </summary>
		public static string Save<T>(T tobject)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (StringWriter writer = new StringWriter())
			{
				serializer.Serialize(writer, tobject);
				return writer.ToString();
			}
		}

		public static T Load<T>(string xml)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (StringReader reader = new StringReader(xml))
			{
				return (T)serializer.Deserialize(reader);
			}
		}
	}
}
