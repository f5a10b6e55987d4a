/*
 * Shows a read-only view of an organization's site, followed by one quota table for each reseller
 * service, each showing only its usage column. RenderCanvas builds the form and tables, and
 * InitializePageData fills the form from SiteInfo. Because m_site_form is only assigned in
 * RenderCanvas, the page relies on that method running first.
 */
using System;
using System.Web.UI;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.ResourceManager;
using Minonex.CP.Lib;
using Minonex.CP.ispadmin.rm;

namespace Minonex.CP.ispadmin.sites
{
	public class OrgOverviewPage : OrgBasePage
	{
		SitesForm m_site_form;
		public OrgOverviewPage()	{}
		protected override void InitializePageData()
        {
			m_site_form.LoadForm(SiteInfo);

		}

		protected override void RenderCanvas()
		{
			SetDiveInToolbar(new SingularToolbar());
			Html html_out = new Html();
            
			m_site_form = new SitesForm();
			m_site_form.Title = _("MSGID_347");
			m_site_form.Mode = FormTableMode.View;
			m_site_form.HasButtons = false;
			HelpId = "overview_organization_site";
			html_out += m_site_form;

            html_out += HtmlUtil.Br();

            ResellerServiceInfo[] resellerCapacityInfo = GetResellerServiceInfoList(SiteInfo);

            foreach (ResellerServiceInfo info in resellerCapacityInfo)
            {
                SiteServiceInfo_QuotaTable table = new SiteServiceInfo_QuotaTable(info, SiteInfo);

                // Only usage is shown. A table that is empty with these settings is skipped, so no
                // blank table or extra break is emitted.
                table.ShowUsage = true;
                table.ShowAllocated = false;
				table.ShowAvailable = false;
				table.ShowSold = false;

                if (!table.IsEmpty)
                {
                    html_out += table;
                    html_out += HtmlUtil.Br();
                }
            }

			SetHtml(html_out);
		}

        private ResellerServiceInfo[] GetResellerServiceInfoList(SiteInfo s)
        {
            // Any failure here is rethrown as an InternalErrorException that carries a localized
            // message and the original exception. This includes a failed cast of s.Site to OUData.
            try
            {
                new RoleData(((OUData)s.Site).RoleID);
                return ConnectionManager.CurrentProvEngine().GetResellerCapacity(((OUData)s.Site).OUID, null);
            }
            catch (Exception _e)
            {
                throw new InternalErrorException(_("MSGID_582"), _e);
            }
        }
    }
}
