using System;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// The negation of a comparison (a Fliplist filter the user unchecked).
	/// </summary>
	[Serializable]
	public class NotComparison : Comparison
	{
		private Comparison comparison;

		public NotComparison(Comparison comparison) : base(null, null)
		{
			this.comparison = comparison;
		}

		/// <summary>
		/// The comparison negated.
		/// </summary>
		public Comparison Negated
		{
			get { return comparison; }
		}

		internal override string ToSQL()
		{
			return "NOT (" + comparison.ToSQL() + ")";
		}
	}
}
