/*
 * Toolbar with two entries, one to the overview page and one to the configure page; the
 * constructor ignores its singularobject argument.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.I18N;

namespace Minonex.Services.FrontPage
{
	public class FrontPageISPSingularToolbar : IEToolbar
	{
		public FrontPageISPSingularToolbar(string singularobject)
		{
		}
		
		override protected void OnInit(EventArgs e)
		{
			AddItem(_("MSGID_WVH_13E478CA"), "overviewFPSE.aspx", "overviewFPSE" );
			AddItem(_("MSGID_WVH_2E30124"), "configureFPSE.aspx", "configureFPSE");
		}
		
	}
}
