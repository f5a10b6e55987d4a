/*
 * Renders a shortcut page for one service component instance. The page is a table with one section
 * and a single group headed by the instance's icon, display name and overview link, with one
 * shortcut per link the instance reports. When the instance or its link list cannot be obtained,
 * the request is sent back to the ISP admin start page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.HTML;
using LanmeFen.UI.ShortCut;
using Minonex.WVH;
using Minonex.CP.services;
using Minonex.CP.Lib;
using ServiceFrontendPlugin = Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.ispadmin.svc_comp_inst
{
	public class shortcuts : ServiceComponentInstancePage
	{

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        public override void RenderForm()
        {
            Html html = new Html();

            ServiceComponentInstanceData scidata = ServiceComponentInstanceData;
            ShortCutTable sctable = new ShortCutTable();
            sctable.Title = _("MSGID_160");
            sctable.Description = _("MSGID_806");

            ShortCutSection SCsection = new ShortCutSection();
            sctable.Sections.Add(SCsection);

            ServiceFrontendPlugin.IServiceComponentInstance instance = ServiceManager.GetServiceComponentInstance(scidata);

			if (instance == null)
			{
				// Response.Redirect with only a URL ends the current response, so the group below
				// is never built without an instance.
				Response.Redirect(Globals.ISPAdminPath);
			}

            ShortCutGroup SCGroup = new ShortCutGroup(instance.IconURL, _(scidata.DisplayName), instance.OverviewPageURL);
            SCsection.Groups.Add(SCGroup);

			if (instance.ShortcutURLs == null)
			{
				Response.Redirect(Globals.ISPAdminPath);
			}

            foreach (ServiceFrontendPlugin.ShortcutLink shorcut in instance.ShortcutURLs)
            {

                ShortCut SC = new ShortCut(shorcut.Text, shorcut.Url, shorcut.Target);
                SCGroup.ShortCuts.Add(SC);

            }

            // The finished table is appended to the page HTML and handed to SetHtml for output.
            html += sctable;
            SetHtml(html);
        }

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
