using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Reads an int another plug-in exports (a config property or a property of the plug-in).
	/// </summary>
	public delegate int IntProperty();
}
