// Stand-in for the XMLParser UnityScript plugin (XMLParser, XMLNode), parsing with System.Xml.
using System.Collections;
using System.Xml;

// A parsed node: "@attr" -> attribute value (string); child element name -> UnityScript.Lang.Array of XMLNode.
public class XMLNode : Hashtable { }

public class XMLParser
{
	// Returns a nameless root node whose only key is the document element's name (-> Array of one XMLNode).
	public XMLNode Parse(string content)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(content);
		XMLNode root = new XMLNode();
		AddChild(root, doc.DocumentElement);
		return root;
	}

	static void AddChild(XMLNode parent, XmlElement e)
	{
		XMLNode node = new XMLNode();
		foreach (XmlAttribute a in e.Attributes) node["@" + a.Name] = a.Value;
		foreach (XmlNode c in e.ChildNodes)
			if (c is XmlElement ce) AddChild(node, ce);
		UnityScript.Lang.Array list = parent[e.Name] as UnityScript.Lang.Array;
		if (list == null) parent[e.Name] = list = new UnityScript.Lang.Array();
		list.Add(node);
	}
}
