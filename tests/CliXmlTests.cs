/*
 * Parses XML strings into EXMLNode trees through an in-memory UTF-8 stream. It checks names, child
 * counts, attributes and text, and that GetElement returns null for an absent name but throws when
 * the name occurs more than once. It also checks that truncated or empty input is refused.
 */
using System.IO;
using System.Text;
using LanmeFen.WVH;
using Xunit;

namespace Minonex.Tests
{
	// The wwpcli operations read their -f/-s input through EXMLParser (009_wvh).
	public class CliXmlTests
	{
		static EXMLNode Parse(string xml)
		{
			// Encodes the string as UTF-8 because the parser reads a stream, not a string.
			return EXMLParser.EXMLParse(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
		}

		[Fact]
		public void ParsesNestedElementsAttributesAndText()
		{
			EXMLNode root = Parse("<org><generalinfo><property name=\"shortname\">site1</property>"
				+ "<property name=\"quota\"/></generalinfo><service name=\"w3svc\" version=\"1\" add=\"true\"/></org>");

			Assert.Equal("org", root.Name);
			Assert.Equal(2, root.NumElements);
			EXMLNode[] props = root.GetElement("generalinfo").GetElements("property");
			Assert.Equal(2, props.Length);
			Assert.Equal("shortname", props[0].GetAttribute("name"));
			Assert.Equal("site1", props[0].Text);
			Assert.Equal("quota", props[1].GetAttribute("name"));
			Assert.Equal("w3svc", root.GetElement("service").GetAttribute("name"));
			Assert.Null(root.GetElement("admin"));
		}

		[Fact]
		public void GetElementRefusesAnElementThatIsNotUnique()
		{
			EXMLNode root = Parse("<org><service name=\"a\"/><service name=\"b\"/></org>");

			Assert.Equal(2, root.GetElements("service").Length);
			Assert.ThrowsAny<System.Exception>(() => root.GetElement("service"));
		}

		[Fact]
		public void TruncatedDocumentIsRefused()
		{
			Assert.ThrowsAny<System.Exception>(() => Parse("<org><generalinfo>"));
			Assert.ThrowsAny<System.Exception>(() => Parse(""));
		}
	}
}
