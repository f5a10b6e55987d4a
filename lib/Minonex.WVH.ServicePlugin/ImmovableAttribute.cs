using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// A service whose sites cannot be moved to another server.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ImmovableAttribute : Attribute
	{
	}
}
