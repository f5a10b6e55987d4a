using System;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// One sort key of a search: a field, ascending or descending.
	/// </summary>
	[Serializable]
	public class SearchOrder
	{
		private string field;
		private bool ascending;

		public SearchOrder(string field, bool ascending)
		{
			this.field = field;
			this.ascending = ascending;
		}

		public string Field
		{
			get { return field; }
		}

		public bool Ascending
		{
			get { return ascending; }
		}

		internal string ToSQL()
		{
			return field + (ascending ? " ASC" : " DESC");
		}
	}
}
