using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.Webalizer
{
	/// <summary>
	/// The config of a site's Webalizer statistics component, which both halves of the plug-in carry.
	/// </summary>
	public interface WebalizerSvcConfig : IPluginConfig
	{
	}
}
