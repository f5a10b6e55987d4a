using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.Urchin
{
	/// <summary>
	/// The config of a site's Urchin statistics component: the password of the site's Urchin account.
	/// </summary>
	public interface UrchinSvcConfig : IPluginConfig
	{
		string Password { get; }
	}
}
