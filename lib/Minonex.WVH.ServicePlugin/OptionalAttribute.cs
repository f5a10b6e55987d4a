using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// A config property that may be left without a value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class OptionalAttribute : Attribute
	{
	}
}
