using System;

namespace LanmeFen.DataBase
{
	/// <summary>
	/// The operator of a Comparison. Callers spell some operators several ways
	/// (Equal/Equals, NotEqual/NotEquals/NoEquals/NOTEQ, ...); each spelling of an
	/// operator has that operator's value.
	/// </summary>
	[Serializable]
	public enum CompareType
	{
		Equal,
		Equals = Equal,

		NotEqual,
		NotEquals = NotEqual,
		NoEquals = NotEqual,
		NOTEQ = NotEqual,

		Greater,
		GreaterThan = Greater,

		GreaterEqual,
		GreaterThanEqual = GreaterEqual,
		GreaterThanOrEqual = GreaterEqual,

		Less,

		LessEqual,
		LessThanEqual = LessEqual,
		LessThanOrEqual = LessEqual,
		LOWEREQ = LessEqual,

		/// <summary>SQL LIKE: % and _ are wildcards, \ escapes them.</summary>
		Like,
		Match = Like,

		/// <summary>The field is NULL (the value is ignored).</summary>
		ISNULL,

		/// <summary>The field is not NULL (the value is ignored).</summary>
		ISNOTNULL
	}
}
