using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.MSDE
{
	/// <summary>
	/// The config of a site's MSDE databases component, which both halves of the plug-in carry.
	/// </summary>
	public interface MSDEVSCConfig : IPluginConfig
	{
	}
}
