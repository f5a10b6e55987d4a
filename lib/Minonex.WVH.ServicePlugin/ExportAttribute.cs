using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// Offers a member to the other plug-ins under its own name: a property (also
	/// a config interface's property), a method, or a delegate field that
	/// importers' handler methods are added to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field)]
	public class ExportAttribute : Attribute
	{
	}
}
