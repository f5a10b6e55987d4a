// Part of the stand-in for the provisioning engine. The engine answered lists with SQL built from the
// caller's SearchObject; the stand-in applies the same conditions, order and page to its records in memory.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using LanmeFen.DataBase;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	/// <summary>
	/// Answers a SearchObject over a list of rows: each row is an object whose
	/// public fields and properties are the columns (names compared without case).
	/// </summary>
	public class Query
	{
		/// <summary>The rows that match, in order, and how many matched before paging.</summary>
		public ArrayList Page = new ArrayList();
		public int Total;

		/// <summary>
		/// Filters, sorts and pages the rows. The row of an item is the item itself,
		/// or what rowOf gives for it (a SiteInfo is searched by its SiteData).
		/// </summary>
		public static Query Run(IList items, SearchObject search, RowOf rowOf)
		{
			ArrayList matched = new ArrayList();
			foreach (object item in items)
			{
				object row = rowOf == null ? item : rowOf(item);
				if (search == null || Matches(row, search.Search))
					matched.Add(item);
			}
			if (search != null && search.OrderBy != null && search.OrderBy.Count > 0)
				Sort(matched, search.OrderBy, rowOf);
			Query result = new Query();
			result.Total = matched.Count;
			int offset = search == null ? 0 : Math.Max(0, search.Offset);
			int limit = search == null || search.Limit <= 0 ? matched.Count : search.Limit;
			for (int i = offset; i < matched.Count && i < offset + limit; i++)
				result.Page.Add(matched[i]);
			return result;
		}

		public delegate object RowOf(object item);

		private static bool Matches(object row, IList conditions)
		{
			if (conditions == null)
				return true;
			foreach (Comparison comparison in conditions)
			{
				if (!Matches(row, comparison))
					return false;
			}
			return true;
		}

		public static bool Matches(object row, Comparison comparison)
		{
			CompositeComparison composite = comparison as CompositeComparison;
			if (composite != null)
			{
				foreach (Comparison term in composite.Comparisons)
				{
					bool match = Matches(row, term);
					if (composite.disjunction && match)
						return true;
					if (!composite.disjunction && !match)
						return false;
				}
				return !composite.disjunction;
			}
			NotComparison not = comparison as NotComparison;
			if (not != null)
				return !Matches(row, not.Negated);

			object value = Value(row, comparison.Fieldname);
			object wanted = comparison.Value;
			switch (comparison.Comp)
			{
				case CompareType.ISNULL:
					return value == null;
				case CompareType.ISNOTNULL:
					return value != null;
				case CompareType.Like:
					return value != null && wanted != null && Like(Text(value), Text(wanted));
				case CompareType.Equal:
					return Compare(value, wanted) == 0;
				case CompareType.NotEqual:
					return Compare(value, wanted) != 0;
			}
			if (value == null || wanted == null)
				return false;
			int order = Compare(value, wanted);
			switch (comparison.Comp)
			{
				case CompareType.Greater:
					return order > 0;
				case CompareType.GreaterEqual:
					return order >= 0;
				case CompareType.Less:
					return order < 0;
				default:
					return order <= 0;
			}
		}

		/// <summary>
		/// A column's value: a key gives its id (or its name where the other side is text).
		/// </summary>
		public static object Value(object row, string name)
		{
			if (row == null || name == null)
				return null;
			Type type = row.GetType();
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
			FieldInfo field = type.GetField(name, flags);
			if (field != null)
				return field.GetValue(row);
			PropertyInfo property = type.GetProperty(name, flags);
			if (property != null && property.GetIndexParameters().Length == 0)
				return property.GetValue(row, null);
			return null;
		}

		private static string Text(object value)
		{
			Key key = value as Key;
			if (key != null)
				return key.Name != null ? key.Name : key.ID.ToString();
			IFormattable formattable = value as IFormattable;
			if (formattable != null)
				return formattable.ToString(null, CultureInfo.InvariantCulture);
			return value.ToString();
		}

		/// <summary>Compares a column with a value: numbers, dates and booleans by value, the rest as text without case.</summary>
		public static int Compare(object value, object wanted)
		{
			if (value == null || wanted == null)
				return value == null && wanted == null ? 0 : (value == null ? -1 : 1);
			Key key = value as Key;
			if (key != null)
				value = wanted is string && key.Name != null ? (object) key.Name : key.ID;
			Key wantedKey = wanted as Key;
			if (wantedKey != null)
				wanted = value is string && wantedKey.Name != null ? (object) wantedKey.Name : wantedKey.ID;
			if (value is Enum)
				value = wanted is string ? value.ToString() : (object) Convert.ToInt32(value);
			if (IsNumber(value) && (IsNumber(wanted) || wanted is string))
			{
				double number;
				if (wanted is string && !Double.TryParse((string) wanted, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
					return String.Compare(Text(value), (string) wanted, true);
				return Convert.ToDouble(value).CompareTo(Convert.ToDouble(wanted, CultureInfo.InvariantCulture));
			}
			if (value is DateTime)
				return ((DateTime) value).CompareTo(Convert.ToDateTime(wanted, CultureInfo.InvariantCulture));
			if (value is bool)
				return ((bool) value).CompareTo(Convert.ToBoolean(wanted, CultureInfo.InvariantCulture));
			return String.Compare(Text(value), Text(wanted), true);
		}

		private static bool IsNumber(object value)
		{
			return value is int || value is long || value is double || value is float || value is decimal || value is short;
		}

		/// <summary>SQL LIKE: % any text, _ one character, \ escapes the next; without case.</summary>
		public static bool Like(string text, string pattern)
		{
			StringBuilder regex = new StringBuilder("^");
			for (int i = 0; i < pattern.Length; i++)
			{
				char c = pattern[i];
				if (c == '\\' && i + 1 < pattern.Length)
					regex.Append(Regex.Escape(pattern[++i].ToString()));
				else if (c == '%')
					regex.Append(".*");
				else if (c == '_')
					regex.Append('.');
				else
					regex.Append(Regex.Escape(c.ToString()));
			}
			regex.Append('$');
			return Regex.IsMatch(text, regex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		private static void Sort(ArrayList items, IList orders, RowOf rowOf)
		{
			object[] array = items.ToArray();
			int[] index = new int[array.Length];
			for (int i = 0; i < index.Length; i++)
				index[i] = i;
			Array.Sort(index, new OrderComparer(array, orders, rowOf));
			items.Clear();
			foreach (int i in index)
				items.Add(array[i]);
		}

		private class OrderComparer : IComparer
		{
			private object[] items;
			private IList orders;
			private RowOf rowOf;

			public OrderComparer(object[] items, IList orders, RowOf rowOf)
			{
				this.items = items;
				this.orders = orders;
				this.rowOf = rowOf;
			}

			public int Compare(object x, object y)
			{
				int a = (int) x;
				int b = (int) y;
				object rowA = rowOf == null ? items[a] : rowOf(items[a]);
				object rowB = rowOf == null ? items[b] : rowOf(items[b]);
				foreach (SearchOrder order in orders)
				{
					int result = Query.Compare(Value(rowA, order.Field), Value(rowB, order.Field));
					if (result != 0)
						return order.Ascending ? result : -result;
				}
				return a.CompareTo(b);
			}
		}
	}
}
