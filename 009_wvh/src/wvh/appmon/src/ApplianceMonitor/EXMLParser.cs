/*
 * Reads XML from a file or stream into a tree of EXMLNode objects and can write such a tree back
 * out as indented XML text. EXMLParse skips ahead to the first element and hands it to
 * ReadElement. ReadElement calls itself once for each nested element and returns at that element's
 * end tag, so each call consumes exactly its own element. Each node keeps its name, its joined
 * text, its attributes and its children in document order.
 */
namespace LanmeFen.WVH
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.IO;
	using System.Xml;

	public class EXMLNode
	{
		public string Name;
		public string Text;
		private ArrayList children;
		private IDictionary attributes;

		public EXMLNode(string nodeName)
		{
			Name = nodeName;
			Text = "";
			children = new ArrayList();
			attributes = new System.Collections.Specialized.ListDictionary();
		}

		public void AddAttribute(string name, string val)
		{
			// ListDictionary.Add throws if the same attribute name is added to a node twice.
			attributes.Add(name, val);
		}

		public void AppendToText(string text)
		{
			// Text from several text nodes, such as text on both sides of a child element, is
			// joined with no separator.
			Text += text;
		}

		public void AddElement(EXMLNode element)
		{
			children.Add(element);
		}
		public EXMLNode GetElement(string name)
		{
			EXMLNode[] children = GetElements(name);
			// One match is returned, no match gives null, and two or more matches throw.
			if (children.Length == 1)
				return children[0];
			else if (children.Length == 0)
				return null;
			else
				throw new Exception("Element [" + name + "] is not unique, use GetElements() instead");
		}

		public EXMLNode[] GetElements(string name)
		{
			ArrayList matches = new ArrayList();
			foreach (EXMLNode child in children)
			{
				// Only direct children are searched, not deeper descendants, and the matches keep
				// document order.
				if (child.Name.CompareTo(name) == 0)
				{
					matches.Add(child);
				}
			}
			return (EXMLNode[])matches.ToArray(typeof (EXMLNode));
		}
		public EXMLNode[] GetElements()
		{
			return (EXMLNode[])children.ToArray(typeof (EXMLNode));
		}

		public int NumElements
		{
			get
			{
				return children.Count;
			}
		}

		public string GetAttribute(string attributeKey)
		{
			return (string)attributes[attributeKey];
		}

		public override string ToString()
		{
			return ToXML();
		}
		public string ToXML()
		{
			return ToXML("");
		}
		/// <summary>
		/// Each nesting level adds two spaces of indent; a node r with one empty child a yields
		/// "&lt;r&gt;\n  &lt;a&gt;&lt;/a&gt;\n&lt;/r&gt;". Attribute values and text are written
		/// exactly as they are stored.
		/// </summary>
		public string ToXML(string indent)
		{
			string ret = indent + "<" + Name;
			foreach (string key in attributes.Keys)
			{
				ret += " " + key + "=\"" + attributes[key] + "\"";
			}
			ret += ">";
			ret += Text;
			// A node without children closes on the same line, right after its text.
			if (children.Count != 0)
			{
				ret += "\n";
				foreach (EXMLNode child in children)
				{
					ret += child.ToXML(indent + "  ") + "\n";
				}
				ret += indent;
			}
			ret += "</" + Name + ">";
			return ret;
		}

	 
	}

	public class EXMLParser
	{
		static private EXMLNode ReadEmptyElement(XmlTextReader reader)
		{
			EXMLNode node = new EXMLNode(reader.Name);
			for (int attrIndex = 0; attrIndex < reader.AttributeCount; attrIndex++)
			{
				// The reader stays on the attribute, but the next Read call still moves on to the
				// node after the element.
				reader.MoveToAttribute(attrIndex);
				node.AddAttribute(reader.Name, reader.Value);
			}
			return node;
		}
		static private EXMLNode ReadElement(XmlTextReader reader)
		{
			EXMLNode node = new EXMLNode(reader.Name);
			for (int attrIndex = 0; attrIndex < reader.AttributeCount; attrIndex++)
			{
				reader.MoveToAttribute(attrIndex);
				node.AddAttribute(reader.Name, reader.Value);
			}
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.IsEmptyElement)
							node.AddElement(ReadEmptyElement(reader));
						else
							node.AddElement(ReadElement(reader));
						break;
					// This end tag belongs to this node, because nested elements consume their own
					// end tags in their recursive calls, and the reader is left positioned on it.
					case XmlNodeType.EndElement:
						// no need to close, that's handled by calling ReadElement
						return node;
					case XmlNodeType.Text:
						node.AppendToText(reader.Value);
						break;
					// Comments, CDATA sections and other node kinds are logged and left out of the
					// tree.
					default:
						Trace.WriteLine("Unknown type has been read: " + reader.Name);
						break;
				}

			}
			throw new Exception("Reached end of file before getting an end element");
		}
		/// <summary>
		/// EXMLParse takes an XML file and converts it to a tree of nodes
		/// </summary>
		/// <param name="filename">
		/// Pathname of the XML file
		/// </param>
		/// <returns>
		/// Returns the root node to the XML tree structure of nodes 
		/// </returns>
		static public EXMLNode EXMLParse(string filename)
		{
			// The file is opened read-only and closed once parsing returns.
			FileStream  xmlFile = new FileStream(filename, FileMode.Open, FileAccess.Read);
			EXMLNode    root = EXMLParse(xmlFile);

			xmlFile.Close();

			return root;
		}
		static public EXMLNode EXMLParse(Stream inputStream)
		{
			XmlTextReader reader = new XmlTextReader(inputStream);

			reader.Normalization = true;
			// Whitespace-only nodes between tags are not reported, so they never end up in Text.
			reader.WhitespaceHandling = WhitespaceHandling.None;
			// With a null resolver, the reader does not fetch external resources that the document
			// refers to.
			reader.XmlResolver = null;
			EXMLNode rootNode;
			while (reader.Read())
			{
				// Declarations, comments and other leading nodes are skipped until the first
				// element, which becomes the root; nothing after the root is read.
				if (reader.NodeType != XmlNodeType.Element)
					continue;
				if (reader.IsEmptyElement)
				{
					rootNode = ReadEmptyElement(reader);
					reader.Close();
					return rootNode;
				}
				rootNode = ReadElement(reader);
				// ReadElement should return with the reader on the root's end tag, so any other
				// position means reading stopped early.
				if (reader.NodeType != XmlNodeType.EndElement)
					throw new Exception("For some reason didn't hit EndElement when done with root node");
				reader.Close();
				return rootNode;
			}
			throw new Exception("Reached end of file before reading root node");
		}
	}
}
