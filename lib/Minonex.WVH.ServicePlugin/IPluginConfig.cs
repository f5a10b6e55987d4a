using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// Marks a plug-in's config interface: its properties are the entries of the
	/// EDictionary the engine stores for the service, component or user, read and
	/// written by name.
	/// </summary>
	public interface IPluginConfig
	{
	}
}
