using System;
using System.Globalization;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// One condition of a search: a field compared to a value (Equal unless
	/// another CompareType is given). A null value compared with Equal or
	/// NotEqual means IS NULL / IS NOT NULL.
	/// </summary>
	[Serializable]
	public class Comparison
	{
		public string Fieldname;
		public CompareType Comp;
		private object fieldvalue;

		public Comparison(string fieldname, object fieldvalue) : this(fieldname, CompareType.Equal, fieldvalue)
		{
		}

		public Comparison(string fieldname, CompareType comp, object fieldvalue)
		{
			Fieldname = fieldname;
			Comp = comp;
			this.fieldvalue = fieldvalue;
		}

		/// <summary>
		/// The value as given.
		/// </summary>
		public object Value
		{
			get { return fieldvalue; }
		}

		/// <summary>
		/// The value as text: numbers in the invariant culture, dates as
		/// yyyy-MM-ddTHH:mm:ss.fff, booleans as True/False; null stays null.
		/// </summary>
		public string Fieldvalue
		{
			get
			{
				if (fieldvalue == null)
				{
					return null;
				}
				if (fieldvalue is DateTime)
				{
					return ((DateTime) fieldvalue).ToString(DBManager.DateFormat, CultureInfo.InvariantCulture);
				}
				IFormattable formattable = fieldvalue as IFormattable;
				if (formattable != null)
				{
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				}
				return fieldvalue.ToString();
			}
		}

		/// <summary>
		/// The T-SQL condition, e.g. "Name LIKE N'a%' ESCAPE '\'".
		/// </summary>
		internal virtual string ToSQL()
		{
			switch (Comp)
			{
				case CompareType.ISNULL:
					return Fieldname + " IS NULL";
				case CompareType.ISNOTNULL:
					return Fieldname + " IS NOT NULL";
				case CompareType.Equal:
					if (fieldvalue == null)
					{
						return Fieldname + " IS NULL";
					}
					return Fieldname + " = " + DBManager.Literal(fieldvalue);
				case CompareType.NotEqual:
					if (fieldvalue == null)
					{
						return Fieldname + " IS NOT NULL";
					}
					return Fieldname + " <> " + DBManager.Literal(fieldvalue);
				case CompareType.Greater:
					return Fieldname + " > " + DBManager.Literal(fieldvalue);
				case CompareType.GreaterEqual:
					return Fieldname + " >= " + DBManager.Literal(fieldvalue);
				case CompareType.Less:
					return Fieldname + " < " + DBManager.Literal(fieldvalue);
				case CompareType.LessEqual:
					return Fieldname + " <= " + DBManager.Literal(fieldvalue);
				case CompareType.Like:
					return Fieldname + " LIKE " + DBManager.Literal(fieldvalue) + " ESCAPE '\\'";
				default:
					throw new ArgumentException("Unknown CompareType " + Comp);
			}
		}

		/// <summary>
		/// The condition as one term of an AND/OR list: a nested composite gets
		/// its own parentheses, anything else stands as it is.
		/// </summary>
		internal static string Term(Comparison comparison)
		{
			CompositeComparison composite = comparison as CompositeComparison;
			if (composite != null && composite.nested)
			{
				return "(" + composite.ToSQL() + ")";
			}
			return comparison.ToSQL();
		}
	}
}
