using System;
using LanmeFen.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// A config as it was before a change, passed to UpdateItems as the old config:
	/// map holds its entries by property name.
	/// </summary>
	public class PluginConfig : IPluginConfig
	{
		public EDictionary map;

		public PluginConfig(EDictionary map)
		{
			this.map = map;
		}
	}
}
