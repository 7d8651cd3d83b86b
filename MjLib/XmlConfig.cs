// MjLib.XmlConfig: an IConfigManager kept in an XML file (<config><item key=".." value=".."/></config>),
// written at each change. Its ID is the file name without extension.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MjLib
{
	public class XmlConfig : IConfigManager
	{
		readonly string m_path;
		readonly Dictionary<string, string> m_data = new Dictionary<string, string>();
		/// <summary>
		/// This records whether the last GetValue returned the default, either because the key was
		/// missing or because the stored text equalled the default. IsLastValueDefault reads it.
		/// </summary>
		bool m_isLastValueDefault;

		public XmlConfig(string _path)
		{
			m_path = _path;
			if (File.Exists(_path))
			{
				// The file is read only once, here. When an item's key appears more than once, the
				// last value wins.
				foreach (XElement item in XDocument.Load(_path).Root.Elements("item"))
					m_data[(string)item.Attribute("key")] = (string)item.Attribute("value");
			}
		}

		public string GetID()
		{
			return Path.GetFileNameWithoutExtension(m_path);
		}

		public string GetValue(string _key, string _defaultValue)
		{
			string value;
			if (!m_data.TryGetValue(_key, out value))
			{
				m_isLastValueDefault = true;
				return _defaultValue;
			}
			// A stored value counts as default when it equals the given default, so a stored "1"
			// read with default "1" reports true.
			m_isLastValueDefault = value == _defaultValue;
			return value;
		}

		public bool SetValue(string _key, string _value)
		{
			string old;
			// An unchanged value skips the write, so repeated sets do not rewrite the file, and
			// the method always returns true.
			if (m_data.TryGetValue(_key, out old) && old == _value)
				return true;
			m_data[_key] = _value;
			Save();
			return true;
		}

		public void DeleteKey(string _key)
		{
			if (m_data.Remove(_key))
				Save();
		}

		public bool IsLastValueDefault()
		{
			return m_isLastValueDefault;
		}

		void Save()
		{
			// The whole file is rewritten from the dictionary. Null values are saved as empty
			// strings, so they read back as "" and not as null.
			new XDocument(new XElement("config", m_data.Select(kv => new XElement("item", new XAttribute("key", kv.Key), new XAttribute("value", kv.Value ?? string.Empty)))))
				.Save(m_path);
		}
	}
}
