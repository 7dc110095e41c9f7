/*
 * Wraps one XmlWriter that StartDocument opens on Resources/<path>.xml under Application.dataPath,
 * creating the folder, and that EndDocument closes; the element and attribute calls pass straight
 * through and need StartDocument first.
 */
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

// Writes an XML file under the game's Resources folder (the recorded solutions that SolutionRecorder.ReadXML loads).
[System.Serializable]
public class XMLWriter : MonoBehaviour
{
	private XmlWriter writer;

	public virtual void StartDocument(string path) {
		string file = Application.dataPath + "/Resources/" + path + ".xml";
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		// UTF-8 without a byte order mark.
		settings.Encoding = new UTF8Encoding(false);
		writer = XmlWriter.Create(file, settings);
		writer.WriteStartDocument();
	}

	public virtual void WriteStartElement(string name) {
		writer.WriteStartElement(name);
	}

	public virtual void WriteAttributeString(string name, string value) {
		writer.WriteAttributeString(name, value);
	}

	public virtual void WriteEndElement() {
		writer.WriteEndElement();
	}

	public virtual void EndDocument() {
		writer.WriteEndDocument();
		writer.Close();
	}
}
