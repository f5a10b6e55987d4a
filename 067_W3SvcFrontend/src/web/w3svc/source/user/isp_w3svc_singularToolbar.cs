/*
 * Defines the two-entry toolbar for single-site pages, linking the overview and configuration
 * pages. The constructor ignores its argument.
 */
namespace Minonex.Services.w3svc
{
    using System;
	using LanmeFen.UI;

	public class W3SvcISPSingularToolbar :IEToolbar
	{
		public W3SvcISPSingularToolbar(string singularobject)
		{
		}

		protected override void OnInit(EventArgs e)
        {
            AddItem(@_("MSGID_WVH_13E478CA"), "overviewW3SVC.aspx", "overviewW3SVC");

            AddItem(@_("MSGID_WVH_3763DA31"), "configureW3SVC.aspx", "configureW3SVC");

        }

	}

}
