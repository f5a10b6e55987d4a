using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Marks a Data field that comes from the table's view: it is read, never written back.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ViewAttribute : Attribute
	{
	}
}
