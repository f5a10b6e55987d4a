using System;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// Marks a page as a return point: the page base keeps its address in the login
	/// level's data ("ReturnPoint") each time it is shown.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class ReturnPointSaver : Attribute
	{
	}
}
