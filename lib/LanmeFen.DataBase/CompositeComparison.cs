using System;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// Comparisons joined with AND, or with OR when disjunction is set. A nested
	/// composite is put in parentheses where it stands among other terms; one
	/// that isn't nested (nested = false) is spliced into the surrounding list.
	/// </summary>
	[Serializable]
	public class CompositeComparison : Comparison
	{
		/// <summary>
		/// How the comparisons are joined.
		/// </summary>
		public enum ComparisonType
		{
			Conjunction,
			Disjunction,
			Or = Disjunction
		}

		public bool disjunction;
		public bool nested = true;
		private Comparison[] comparisons;

		public CompositeComparison(Comparison first, Comparison second)
			: this(new Comparison[] { first, second }, ComparisonType.Conjunction)
		{
		}

		public CompositeComparison(Comparison[] comparisons, ComparisonType type) : base(null, null)
		{
			this.comparisons = comparisons;
			disjunction = type == ComparisonType.Disjunction;
		}

		/// <summary>
		/// The terms joined by AND or OR; with no terms, true for AND and false
		/// for OR.
		/// </summary>
		/// <summary>
		/// The comparisons joined.
		/// </summary>
		public Comparison[] Comparisons
		{
			get { return comparisons; }
		}

		internal override string ToSQL()
		{
			if (comparisons.Length == 0)
			{
				return disjunction ? "1 = 0" : "1 = 1";
			}
			string[] terms = new string[comparisons.Length];
			for (int i = 0; i < comparisons.Length; i++)
			{
				terms[i] = Term(comparisons[i]);
			}
			return String.Join(disjunction ? " OR " : " AND ", terms);
		}
	}
}
