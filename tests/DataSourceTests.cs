/*
 * Subclasses both Fliplist sources with fixed data. Sites rebuilds the same three rows on each
 * GetPage call, and Queried counts its fetches and keeps the last SearchObject it received. The
 * tests check in-memory filtering and sorting, and that the database source fetches again only
 * when asked to.
 */
using System.Data;
using LanmeFen;
using LanmeFen.DataBase;
using Xunit;

namespace Minonex.Tests
{
	// The Fliplist data sources of 013_ui: DataSource filters and sorts its DataView
	// in memory; DBDataSource hands filter, order and page to its query instead.
	public class DataSourceTests
	{
		class Sites : DataSource
		{
			public override DataView GetPage(int page)
			{
				DataTable table = new DataTable();
				table.Columns.Add("id", typeof(int));
				table.Columns.Add("name", typeof(string));
				table.Rows.Add(new object[] { 1, "alpha.com" });
				table.Rows.Add(new object[] { 2, "o'brien.net" });
				table.Rows.Add(new object[] { 3, "beta.com" });
				return table.DefaultView;
			}
		}

		class Queried : DBDataSource
		{
			public int Fetches;
			public SearchObject Last;

			protected override DataView GetData(SearchObject search)
			{
				Fetches++;
				Last = search;
				return new DataTable().DefaultView;
			}
		}

		[Fact]
		public void InMemoryFilterAndSortApplyToTheView()
		{
			Sites sites = new Sites();
			sites.SetFilter(new Comparison[] {
				new Comparison("name", CompareType.Match, "%.com"),
				new Comparison("id", CompareType.Greater, 1) }, true);
			// "%.com" drops o'brien.net and id > 1 drops alpha.com (id 1), so only beta.com is
			// left.
			Assert.Equal(1, sites.ItemCount);
			Assert.Equal("beta.com", sites.DataView[0]["name"]);

			sites.SetFilter(new Comparison("name", CompareType.NotEqual, "o'brien.net"), true);
			// Sorts by name in descending order, so beta.com comes before alpha.com.
			sites.SetSortBy("name", false, true);
			Assert.Equal(2, sites.ItemCount);
			Assert.Equal("beta.com", sites.DataView[0]["name"]);
			Assert.Equal("alpha.com", sites.DataView[1]["name"]);
		}

		[Fact]
		public void InMemoryFilterRefusesAnOperatorItCannotExpress()
		{
			// An ISNULL comparison has no form the in-memory filter accepts, so SetFilter throws.
			Assert.ThrowsAny<System.Exception>(() =>
				new Sites().SetFilter(new Comparison("name", CompareType.ISNULL, null), true));
		}

		[Fact]
		public void DatabaseSourceQueriesAgainOnlyWhenTheSearchChanged()
		{
			Queried source = new Queried();
			source.SetFilter(new Comparison[] { new Comparison("name", "a") }, true);
			source.SetSortBy("name", true, true);
			source.SetItemRange(20, 10, true);
			object view = source.DataView;
			Assert.Same(view, source.DataView);
			Assert.Equal(1, source.Fetches);
			Assert.Equal(20, source.Last.Offset);
			Assert.Equal(10, source.Last.Limit);
			Assert.Single(source.Last.Search);
			Assert.Single(source.Last.OrderBy);

			source.SetItemRange(30, 10, false);
			object again = source.DataView;
			// The false flag leaves the change unmarked, so reading DataView does not fetch again;
			// the same range with true does.
			Assert.Equal(1, source.Fetches);
			source.SetItemRange(30, 10, true);
			again = source.DataView;
			Assert.Equal(2, source.Fetches);
		}
	}
}
