// Stands in for the MSXML2 COM type library (the XML DOM) whose interop the suite lacks, over System.Xml.
// Only the members the code calls: a document that loads a file, elements' attributes and child nodes,
// and a node's typed value, which follows the node's dt:dt data type as MSXML does (i4/int -> int,
// dateTime -> DateTime, anything else -> its text).
using System;
using System.Collections;
using System.Xml;

namespace MSXML2
{
	public interface IXMLDOMNode
	{
		string nodeName { get; }
		object nodeTypedValue { get; }
		IXMLDOMNodeList childNodes { get; }
	}

	public interface IXMLDOMElement : IXMLDOMNode
	{
		object getAttribute(string name);
	}

	public interface IXMLDOMNodeList : IEnumerable
	{
		int length { get; }
		IXMLDOMNode this[int index] { get; }
	}

	public class DOMDocumentClass
	{
		XmlDocument doc = new XmlDocument();

		/// <summary>Loads the file; false when it cannot be read or is not well-formed XML.</summary>
		public bool load(object xmlSource)
		{
			try { doc.Load((string)xmlSource); return true; }
			catch (Exception) { doc = new XmlDocument(); return false; }
		}

		public IXMLDOMElement documentElement
		{
			get { return (IXMLDOMElement)Node.Of(doc.DocumentElement); }
		}
	}

	// An element node also answers IXMLDOMElement; other nodes (text, comments) only IXMLDOMNode.
	class Node : IXMLDOMNode
	{
		const string DataTypes = "urn:schemas-microsoft-com:datatypes";
		protected readonly XmlNode node;

		protected Node(XmlNode node) { this.node = node; }

		internal static Node Of(XmlNode n) { return n == null ? null : n is XmlElement ? new Element(n) : new Node(n); }

		public string nodeName { get { return node.Name; } }

		public IXMLDOMNodeList childNodes { get { return new NodeList(node.ChildNodes); } }

		public object nodeTypedValue
		{
			get
			{
				XmlAttribute dt = node.Attributes == null ? null : node.Attributes["dt", DataTypes];
				string text = node.InnerText;
				switch (dt == null ? "" : dt.Value)
				{
					case "i4":
					case "int": return XmlConvert.ToInt32(text);
					case "dateTime": return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified);
					default: return text;
				}
			}
		}
	}

	class Element : Node, IXMLDOMElement
	{
		internal Element(XmlNode node) : base(node) { }

		// MSXML gives null for a missing attribute.
		public object getAttribute(string name)
		{
			XmlAttribute a = node.Attributes[name];
			return a == null ? null : a.Value;
		}
	}

	class NodeList : IXMLDOMNodeList
	{
		readonly XmlNodeList list;

		internal NodeList(XmlNodeList list) { this.list = list; }

		public int length { get { return list.Count; } }

		public IXMLDOMNode this[int index] { get { return Node.Of(list[index]); } }

		public IEnumerator GetEnumerator()
		{
			foreach (XmlNode n in list) yield return Node.Of(n);
		}
	}
}
