/*
 * Renders SearchObject, Comparison, CompositeComparison and FilterCollection into T-SQL through
 * DBManager's HashSelect and Delete, and compares the resulting text. The examples cover operator
 * spellings, literal quoting, null handling, parentheses for composites, fliplist filters, TOP
 * versus OFFSET paging, GROUP BY and raw conditions.
 */
using System;
using LanmeFen.DataBase;
using LanmeFen.UI.Fliplist;
using Xunit;

namespace Minonex.Tests
{
	// The T-SQL that a SearchObject (through DBManager.SearchString) renders for
	// the comparisons, orders and pages that the pages and the engine build.
	public class DataBaseTests
	{
		private static string Select(SearchObject search)
		{
			// Selects all columns from table "T" with no column list, so the SQL begins "SELECT *
			// FROM T".
			return new DBManager.HashSelect("T", new object[0], search).SQL;
		}

		private static string Where(params Comparison[] comparisons)
		{
			SearchObject search = new SearchObject();
			foreach (Comparison comparison in comparisons)
				search.AddComparison(comparison);
			// Strips the fixed prefix so that only the condition is compared. This needs at least
			// one comparison for a WHERE to be there.
			return Select(search).Substring("SELECT * FROM T WHERE ".Length);
		}

		[Fact]
		public void EverySpellingOfAnOperatorRendersThatOperator()
		{
			Assert.Equal("a = 1", Where(new Comparison("a", CompareType.Equals, 1)));
			Assert.Equal("a <> 1", Where(new Comparison("a", CompareType.NOTEQ, 1)));
			Assert.Equal("a <> 1", Where(new Comparison("a", CompareType.NoEquals, 1)));
			Assert.Equal("a >= 1", Where(new Comparison("a", CompareType.GreaterThanOrEqual, 1)));
			Assert.Equal("a <= 4", Where(new Comparison("a", CompareType.LOWEREQ, 4)));
			Assert.Equal("a LIKE N'x%' ESCAPE '\\'", Where(new Comparison("a", CompareType.Match, "x%")));
		}

		[Fact]
		public void ValuesBecomeTSqlLiteralsAndNullMeansIsNull()
		{
			// The quote in o'brien is doubled and the string gets the N prefix, true becomes 1,
			// and the DateTime becomes an ISO literal with milliseconds.
			Assert.Equal("Name = N'o''brien' AND Enabled = 1 AND StartTime >= '2005-03-04T05:06:07.000'",
				Where(new Comparison("Name", "o'brien"), new Comparison("Enabled", true),
					new Comparison("StartTime", CompareType.GreaterThanEqual, new DateTime(2005, 3, 4, 5, 6, 7))));
			Assert.Equal("ChildId IS NULL AND ResourceName IS NOT NULL AND ParentID IS NULL",
				Where(new Comparison("ChildId", CompareType.Equals, null),
					new Comparison("ResourceName", CompareType.NotEquals, null),
					new Comparison("ParentID", CompareType.ISNULL, null)));
		}

		[Fact]
		public void CompositesNestInParenthesesUnlessToldNotTo()
		{
			// sites_list's "limited access" filter
			CompositeComparison notEnabled = new CompositeComparison(
				new Comparison("EnableServices", 0), new Comparison("AdministrativeAccess", 0));
			// With nested false, the inner OR's terms join the outer OR's single pair of
			// parentheses instead of getting their own.
			notEnabled.disjunction = true;
			notEnabled.nested = false;
			CompositeComparison limitedAccess = new CompositeComparison(
				notEnabled, new Comparison("SuspendCount", CompareType.NoEquals, 0));
			limitedAccess.disjunction = true;

			Assert.Equal("Type = N'ISP' AND (EnableServices = 0 OR AdministrativeAccess = 0 OR SuspendCount <> 0)",
				Where(new Comparison("Type", "ISP"), limitedAccess));
		}

		[Fact]
		public void AnUncheckedFliplistFilterExcludesItsRows()
		{
			FilterCollection filters = new FilterCollection();
			filters.Add(new Filter("active", new Comparison("SuspendCount", 0)));

			// A lone unchecked filter becomes NOT of its comparison, wrapped in parentheses.
			Assert.Equal("(NOT (SuspendCount = 0))", Where(filters.FilterValue));
			// each unchecked filter excludes its rows: both unchecked, no row is left
			filters.Add(new Filter("suspended", new Comparison("SuspendCount", CompareType.NoEquals, 0)));
			Assert.Equal("(NOT (SuspendCount = 0) AND NOT (SuspendCount <> 0))", Where(filters.FilterValue));

			filters.SelectAll();
			// With every filter checked nothing is excluded, so there is no condition at all.
			Assert.Null(filters.FilterValue);
		}

		[Fact]
		public void OrdersAndPagesUseTopForTheFirstPageAndOffsetAfter()
		{
			SearchObject search = new SearchObject();
			search.OrderBy.Add(new SearchOrder("Name", false));
			search.OrderBy.Add(new SearchOrder("ID", true));
			search.Limit = 10;
			// With a limit and no offset, the limit becomes TOP 10.
			Assert.Equal("SELECT TOP 10 * FROM T ORDER BY Name DESC, ID ASC", Select(search));

			search.Offset = 20;
			// With an offset, paging uses OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY instead of TOP.
			Assert.Equal("SELECT * FROM T ORDER BY Name DESC, ID ASC OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY",
				Select(search));

			search.OrderBy.Clear();
			// T-SQL requires ORDER BY for OFFSET, so with no order the query gets ORDER BY (SELECT
			// NULL).
			Assert.Equal("SELECT * FROM T ORDER BY (SELECT NULL) OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY",
				Select(search));
		}

		[Fact]
		public void ASearchStringRendersItsSearchObjectAsItIsWhenRun()
		{
			// Resource.GetAllocatedQuotas converts first and groups afterwards
			SearchObject so = new SearchObject();
			so.AddComparison("CapacityResourceId", 7);
			DBManager.SearchString search = so;
			so.SetGroupBy("QuotaGroupId", "QuotaTypeId");

			DBManager.HashSelect select = new DBManager.HashSelect("CapacityQuota_View",
				new DBManager.DBVar("Sum(QuotaLimit) AS QuotaLimit"), "QuotaGroupId", "QuotaTypeId", search);
			// The GROUP BY set after the conversion still appears, so the SearchString renders the
			// SearchObject's state when the SQL is built.
			Assert.Equal("SELECT Sum(QuotaLimit) AS QuotaLimit, QuotaGroupId, QuotaTypeId FROM CapacityQuota_View"
				+ " WHERE CapacityResourceId = 7 GROUP BY QuotaGroupId, QuotaTypeId", select.SQL);
		}

		[Fact]
		public void RawConditionsAreParenthesizedAndJoinedWithAnd()
		{
			DBManager.SearchString where = new DBManager.SearchString("OUID = 3");
			where.AddWhere("InstanceID = 5 OR InstanceID = 6");
			// Each raw condition gets its own parentheses, so the OR inside the second cannot bind
			// across the AND.
			Assert.Equal("DELETE FROM PowerToolInstance WHERE (OUID = 3) AND (InstanceID = 5 OR InstanceID = 6)",
				new DBManager.Delete("PowerToolInstance", where).SQL);
		}
	}
}
