/// <summary>
/// Loads an XML string and answers XPath queries on it, using four namespace prefixes registered in
/// the constructor. Document-level methods put one pooled prefix before the path and node-level
/// methods another. Attribute and text lookups append pooled suffixes, and the typed helpers build
/// on SelectChildText. Lookups give null, or a default, when nothing matches.
/// </summary>
internal sealed class XmlQueryReader
{
	private System.Xml.XmlDocument document;

	private System.Xml.XmlNamespaceManager namespaceManager;

	public XmlQueryReader(string xml)
	{
		document = new System.Xml.XmlDocument();
		// With no resolver, external DTDs and entities named in the XML are not fetched during
		// loading.
		document.XmlResolver = null;
		document.LoadXml(xml);
		namespaceManager = new System.Xml.XmlNamespaceManager(document.NameTable);
		// Paths must use these registered prefixes, because an unregistered prefix makes XPath
		// evaluation throw.
		namespaceManager.AddNamespace(StringPool.GetString(-1530346636), StringPool.GetString(-1530346610));
		namespaceManager.AddNamespace(StringPool.GetString(-1530346562), StringPool.GetString(-1530346575));
		namespaceManager.AddNamespace(StringPool.GetString(-1530346527), StringPool.GetString(-1530346503));
		namespaceManager.AddNamespace(StringPool.GetString(-1530347468), StringPool.GetString(-1530347444));
	}

	public string SelectValue(string path, string attribute)
	{
		return document.SelectSingleNode(StringPool.GetString(-1530324974) + path + StringPool.GetString(-1530347380) + attribute, namespaceManager)?.Value;
	}

	public System.Xml.XmlNodeList SelectNodeList(string path)
	{
		return document.SelectNodes(StringPool.GetString(-1530324974) + path, namespaceManager);
	}

	public System.Xml.XmlNodeList SelectChildNodes(System.Xml.XmlNode node, string path)
	{
		return node.SelectNodes(StringPool.GetString(-1530347387) + path, namespaceManager);
	}

	public System.Xml.XmlNode SelectNode(string path)
	{
		return document.SelectSingleNode(StringPool.GetString(-1530324974) + path, namespaceManager);
	}

	public System.Xml.XmlNode SelectChildNode(System.Xml.XmlNode node, string path)
	{
		return node.SelectSingleNode(StringPool.GetString(-1530347387) + path, namespaceManager);
	}

	public string SelectChildValue(System.Xml.XmlNode node, string path)
	{
		return node.SelectSingleNode(StringPool.GetString(-1530347361) + path, namespaceManager)?.Value;
	}

	public string SelectChildAttributeValue(System.Xml.XmlNode node, string path, string attribute)
	{
		return node.SelectSingleNode(StringPool.GetString(-1530347387) + path + StringPool.GetString(-1530347380) + attribute, namespaceManager)?.Value;
	}

	public string SelectTextValue(System.Xml.XmlNode node)
	{
		return node.SelectSingleNode(StringPool.GetString(-1530347375), namespaceManager)?.Value;
	}

	public string SelectChildText(System.Xml.XmlNode node, string path)
	{
		return node.SelectSingleNode(StringPool.GetString(-1530347387) + path + StringPool.GetString(-1530347360), namespaceManager)?.Value;
	}

	/// <summary>
	/// Missing or non-numeric text gives defaultValue. int.TryParse uses the current culture here,
	/// so "12" returns 12 and "12.5" returns the default.
	/// </summary>
	public int SelectChildInt(System.Xml.XmlNode node, string path, int defaultValue)
	{
		string text = SelectChildText(node, path);
		int value;
		if (text == null || !int.TryParse(text, out value))
		{
			return defaultValue;
		}
		return value;
	}

	/// <summary>
	/// True only on an exact match with the pooled string; missing text gives false.
	/// </summary>
	public bool SelectChildFlag(System.Xml.XmlNode node, string path)
	{
		return SelectChildText(node, path) == StringPool.GetString(-1530321272);
	}
}
