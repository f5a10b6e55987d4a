/*
 * Declares two OUModifiable settings, a boolean that defaults to false and a string that defaults
 * to empty, with no quota attributes.
 */
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.FrontPage
{
	public interface FrontPageVSCUConfig : IPluginConfig
	{
		[OUModifiable]
		[Default(false)]
		bool ContentUploader { get; set; }

		
		[Default("")]
		[OUModifiable]
		string UserName { get; set; }

	}
}
