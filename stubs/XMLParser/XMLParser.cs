// Stand-in for the XMLParser script plug-in (XML text to a Boo hash). Each element becomes a Hash:
// "_name" its tag, "_text" its text, "@name" each attribute, and each child tag a list of child hashes.
using System.Collections;
using System.Xml;

public class XMLParser
{
    /// <summary>Returns the root element's hash; throws XmlException on text that is not XML.</summary>
    public Boo.Lang.Hash Parse(string xml)
    {
        var document = new XmlDocument();
        document.LoadXml(xml);
        return ToHash(document.DocumentElement);
    }

    private static Boo.Lang.Hash ToHash(XmlElement element)
    {
        var hash = new Boo.Lang.Hash();
        hash["_name"] = element.Name;
        hash["_text"] = element.InnerText;
        foreach (XmlAttribute attribute in element.Attributes)
            hash["@" + attribute.Name] = attribute.Value;
        foreach (XmlNode child in element.ChildNodes)
        {
            var childElement = child as XmlElement;
            if (childElement == null) continue;
            if (!hash.ContainsKey(childElement.Name)) hash[childElement.Name] = new ArrayList();
            ((ArrayList)hash[childElement.Name]).Add(ToHash(childElement));
        }
        return hash;
    }
}
