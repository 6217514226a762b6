using System.Xml;

/// <summary>
/// Reads the downloaded config xml files (TargetConfig.xml, resourceinfo.xml).
/// </summary>
public class XmlManager : Manager
{
    public XmlDocument LoadResoucePathXml(string path)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        return doc;
    }

    /// <summary>
    /// The first node at xpath, e.g. "Root/Type"; null when there is none.
    /// </summary>
    public XmlNode LoadResoucePathXmlByName(XmlDocument doc, string xpath)
    {
        return doc.SelectSingleNode(xpath);
    }
}
