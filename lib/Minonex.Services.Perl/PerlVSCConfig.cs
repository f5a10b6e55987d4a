using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.Perl
{
	/// <summary>
	/// The config of a site's Perl component.
	/// </summary>
	public interface PerlVSCConfig : IPluginConfig
	{
	}
}
