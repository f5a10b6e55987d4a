using System;

namespace Minonex.CP.Lib.Commands
{
	/// <summary>
	/// Decides, for the current request, whether a command applies (a feature of
	/// the product or of the working organization).
	/// </summary>
	public delegate bool CommandCondition();
}
