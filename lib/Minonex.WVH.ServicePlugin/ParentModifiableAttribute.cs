using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// A config property the parent (ISP or reseller) may set for the organizations below it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ParentModifiableAttribute : Attribute
	{
	}
}
