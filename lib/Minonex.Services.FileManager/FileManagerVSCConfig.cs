using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.FileManager
{
	/// <summary>
	/// The config of a site's File Manager component, which both halves of the plug-in carry.
	/// </summary>
	public interface FileManagerVSCConfig : IPluginConfig
	{
	}
}
