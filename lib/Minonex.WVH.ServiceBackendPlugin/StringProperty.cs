using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Reads a string another plug-in exports (a config property or a property of the plug-in).
	/// </summary>
	public delegate string StringProperty();
}
