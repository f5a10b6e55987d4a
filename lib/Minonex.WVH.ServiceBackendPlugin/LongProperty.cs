using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Reads a long another plug-in exports (a config property or a property of the plug-in).
	/// </summary>
	public delegate long LongProperty();
}
