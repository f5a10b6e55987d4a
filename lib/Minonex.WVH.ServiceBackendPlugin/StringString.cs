using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// An exported call that maps one string to another (a plug-in's URL for a target).
	/// </summary>
	public delegate string StringString(string value);
}
