/*
 * Checks the value rules of the engine's keys and the three ways an IgniteTypeData row is filled,
 * without any fixture or server.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using LanmeFen.WVH;
using Minonex.Services.Ignite;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// Keys and rows as the engine's callers build them (IgniteTypeKey/IgniteTypeData are 043's).
	public class KeyAndDataTests
	{
		[Fact]
		public void KeysAreEqualByIdOrByNameAndOnlyWithinTheirKind()
		{
			// A key built from another key equals it by id.
			Assert.Equal(new OUKey(5), new OUKey(new OUKey(5)));
			Assert.NotEqual(new OUKey(5), new OUKey(6));
			// Names compare regardless of case, and the hash codes agree as well, so Hashtable
			// lookups by name work.
			Assert.Equal(new OUKey("Site1"), new OUKey("site1"));
			Assert.Equal(new OUKey("site1").GetHashCode(), new OUKey("SITE1").GetHashCode());
			// The same id under a different key type is not equal.
			Assert.False(new OUKey(5).Equals(new UserKey(5)));
			Assert.Equal(new IgniteTypeKey(3), new IgniteTypeKey(new OUKey(3)));

			Hashtable byKey = new Hashtable();
			byKey[new ServiceComponentKey("w3svc", "1", "web", "1")] = "web";
			Assert.Equal("web", byKey[new ServiceComponentKey("W3SVC", "1", "web", "1")]);
		}

		[Fact]
		public void WhereClauseSelectsByIdElseByName()
		{
			Assert.Equal("IgniteID = 7", new IgniteTypeKey(7).WhereClause);
			// The single quote in the name is doubled inside the SQL literal.
			Assert.Equal("Name = 'o''brien'", new OUKey("o'brien").WhereClause);
		}

		[Fact]
		public void RowsAreFilledFromAReaderADictionaryOrAnXmlNode()
		{
			DataTable table = new DataTable();
			table.Columns.Add("IgniteID", typeof(int));
			table.Columns.Add("AspID", typeof(string));
			table.Columns.Add("Caption", typeof(string));
			table.Rows.Add(new object[] { 9, "blog", System.DBNull.Value });
			IDataReader reader = table.CreateDataReader();
			reader.Read();

			IgniteTypeData fromReader = new IgniteTypeData(reader);
			Assert.Equal(new IgniteTypeKey(9), fromReader.IgniteID);
			Assert.Equal("blog", fromReader.AspID);
			// A DBNull column comes back as null.
			Assert.Null(fromReader.Caption);

			Hashtable dict = new Hashtable();
			// The lowercase column name and the string "4" are still accepted: IgniteID becomes 4.
			dict["igniteid"] = "4";
			dict["Title"] = "Blog";
			IgniteTypeData fromDict = new IgniteTypeData(dict);
			Assert.Equal(4, fromDict.IgniteID.ID);
			Assert.Equal("Blog", fromDict.Title);

			EXMLNode node = EXMLParser.EXMLParse(new MemoryStream(Encoding.UTF8.GetBytes(
				"<generalinfo><property name=\"AspID\">wiki</property><property name=\"Nope\">x</property></generalinfo>")));
			// The unknown property "Nope" is skipped without an error.
			Assert.Equal("wiki", new IgniteTypeData(node).AspID);
		}
	}
}
