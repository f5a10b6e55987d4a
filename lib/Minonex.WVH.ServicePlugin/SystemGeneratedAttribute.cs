using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// A config property the plug-in fills itself; no form asks for it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SystemGeneratedAttribute : Attribute
	{
	}
}
