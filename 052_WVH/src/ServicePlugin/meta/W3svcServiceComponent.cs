/*
 * Service-level plugin descriptor whose identity comes from CommonDefinitions.ServiceComponentID.
 * It supplies only an icon and returns null for its shortcuts, its overview page and its edit
 * page.
 */
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.msftpsvc
{
	public class W3svcServiceComponent : ServiceComponent
	{
		public override ServiceComponentID PluginID
		{	get { return CommonDefinitions.ServiceComponentID;} }

		public override ShortcutLink[] Shortcuts
		{	get { return null;}	}

		public override string	Icon
		{	get	{ return "webhosting.gif"; }	}

		public override string OverviewPage
		{	get { return null;}	}

		public override string EditPage
		{	get	{ return null;}	}
	}
}
