using System.Xml;

/// <summary>
/// Reads attributes from the XML document at an address. A document that can't be had reads as
/// empty, so every lookup then gives its default.
/// </summary>
internal sealed class ConfigStore2
{
	private readonly XmlDocument document;

	public ConfigStore2(string url)
	{
		try
		{
			XmlDocument loaded = new XmlDocument();
			loaded.Load(url);
			document = loaded;
		}
		catch
		{
			document = null;
		}
	}

	/// <summary>
	/// The attribute of the first node matching xpath, or defaultValue when the document, the node
	/// or the attribute is missing.
	/// </summary>
	public string ReadValue(string xpath, string attribute, string defaultValue)
	{
		XmlElement element = document?.SelectSingleNode(xpath) as XmlElement;
		if (element == null || !element.HasAttribute(attribute))
		{
			return defaultValue;
		}
		return element.GetAttribute(attribute);
	}
}
