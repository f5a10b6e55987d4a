/*
 * Declares five settings tagged UserModifiable and one tagged SystemGenerated, each with a Default
 * value, and uses the same two quota attributes as FrontPageSCIConfig.
 */
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.FrontPage
{
	[QuotaGroup(QuotaGroupID.WebHosting)]
	[InstanceQuota(GUIDs.Instance)]
	public interface FrontPageVSCConfig : IPluginConfig
	{
		[UserModifiable]
		[Default(false)]
		bool RequireSSL { get; set; }

		[UserModifiable]
		[Default(true)]
		bool EnableAuthoring { get; set; }

		[UserModifiable]
		[Default("")]
		string MailReplyTo { get; set; }

		[UserModifiable]
		[Default("")]
		string MailSender { get; set; }

		[UserModifiable]
		[Default("")]
		string SMTPHost { get; set; }

		[SystemGenerated]
		[Default("")]
		string UserSAMAccountName { get; set; }

	}
}
