using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// A config property the organization's own administrator may set.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class OUModifiableAttribute : Attribute
	{
	}
}
