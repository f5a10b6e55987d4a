using System;
using System.Collections;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// A search as the pages hand it to the engine: the comparisons that must
	/// all hold (Search), the sort keys (OrderBy, SearchOrder items), the page
	/// (skip Offset rows, return at most Limit rows; Limit 0 = all) and the
	/// fields to group by. The engine turns it into T-SQL through
	/// DBManager.SearchString.
	/// </summary>
	[Serializable]
	public class SearchObject
	{
		public ArrayList Search = new ArrayList();
		public ArrayList OrderBy = new ArrayList();
		public int Offset;
		public int Limit;
		private string[] groupBy = new string[0];

		public void AddComparison(string fieldname, object fieldvalue)
		{
			Search.Add(new Comparison(fieldname, fieldvalue));
		}

		public void AddComparison(Comparison comparison)
		{
			Search.Add(comparison);
		}

		public void SetGroupBy(params string[] fields)
		{
			groupBy = fields;
		}

		/// <summary>
		/// The comparisons joined by AND ("" when there are none).
		/// </summary>
		internal string WhereSQL()
		{
			string[] terms = new string[Search.Count];
			for (int i = 0; i < Search.Count; i++)
			{
				terms[i] = Comparison.Term((Comparison) Search[i]);
			}
			return String.Join(" AND ", terms);
		}

		/// <summary>
		/// The GROUP BY field list ("" when there is none).
		/// </summary>
		internal string GroupBySQL()
		{
			return String.Join(", ", groupBy);
		}

		/// <summary>
		/// The ORDER BY list ("" when there is none).
		/// </summary>
		internal string OrderBySQL()
		{
			string[] orders = new string[OrderBy.Count];
			for (int i = 0; i < OrderBy.Count; i++)
			{
				orders[i] = ((SearchOrder) OrderBy[i]).ToSQL();
			}
			return String.Join(", ", orders);
		}
	}
}
