using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Alrafen.I18n
{
	/// <summary>
	/// One language's messages, read from the XML file Resources gives for the path joined with the
	/// language name: a root element holding one element a message, with its id and its text, as
	/// &lt;message id="hello"&gt;Hello&lt;/message&gt;.
	/// </summary>
	public class LocalizationTable
	{
		public Dictionary<ulong, string> Table { get; private set; }

		public string Language { get; private set; }

		public LocalizationTable()
		{
			Table = new Dictionary<ulong, string>();
		}

		/// <summary>
		/// A missing or unreadable file answers false and leaves the table as it was.
		/// </summary>
		public bool Load(string path, string language)
		{
			TextAsset asset = Resources.Load(System.IO.Path.Combine(path, language), typeof(TextAsset)) as TextAsset;
			if (asset == null)
			{
				return false;
			}

			Hashtable messages = new Hashtable();
			try
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(asset.text);
				foreach (XmlNode node in document.DocumentElement.ChildNodes)
				{
					XmlElement element = node as XmlElement;
					if (element != null)
					{
						messages[element.GetAttribute("id")] = element.InnerText;
					}
				}
			}
			catch (XmlException e)
			{
				DebugLog.LogError("LocalizationTable: " + language + " could not be read: " + e.Message);
				return false;
			}

			LanguageMessages languageMessages = LanguageMessages.CreateInstance(language, messages);
			Table = languageMessages.Messages;
			Language = languageMessages.Language;
			return true;
		}
	}
}
