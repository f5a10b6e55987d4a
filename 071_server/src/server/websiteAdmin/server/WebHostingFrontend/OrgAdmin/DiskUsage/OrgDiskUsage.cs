/*
 * Shows an organization's disk usage, read from the web hosting backend as a dictionary holding
 * "diskquota" and "diskusage". A quota of -1 is shown as a bold label followed by the usage value
 * and units. Any other quota is drawn as a progress bar of usage against quota.
 */
using System;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using ProgressBar = Minonex.CP.Lib.Controls.ProgressBar;
using LanmeFen.WVH;
using Minonex.CP.siteadmin;

namespace Minonex.CP.orgadmin.usage
{
	public class OrgDiskUsage : VirtualServicePage
	{
		/// <summary>
		/// The first request ensures the child controls exist, which leads to the form being built.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				EnsureChildControls();
            }
        }

		public override void RenderForm()
		{
            Html htm = new Html();
            string dquotaLabel = _("MSGID_WVH_2008C2CC");
            string unitsText = _("MSGID_WVH_156D7D6E");
            Minonex.Services.WebHosting.WebHostingVSCBackend b = new Minonex.Services.WebHosting.WebHostingVSCBackend();
            EDictionary diskUsageInfo = b.GetOrganizationDiskUsage();

            // Both entries must be boxed doubles, otherwise these casts throw
            // InvalidCastException.
            double diskquota = (Double)diskUsageInfo["diskquota"];
            double usage = (Double)diskUsageInfo["diskusage"];
            // With quota -1 the text reads, for example, "Label:" then two spaces then "12.5
            // units", with no total shown.
            if (diskquota == -1)
            {
                Panel p = new Panel();
                p.Controls.Add(new EncLabel(string.Format("{0}:", dquotaLabel), "subhead"));
                p.Controls.Add(HtmlUtil.nbsp(2));
                p.Controls.Add(new EncLabel(string.Format("{0} {1}", usage, unitsText)));
                htm += p;
            }
            else
            {
                // The bar is given usage as Used and quota as Total.
                ProgressBar pb = new ProgressBar();
                pb.Title = dquotaLabel;
                pb.Units = unitsText;
                pb.Used = usage;
                pb.Total = diskquota;
                // The warning threshold is set at 90 percent, for example 9 of 10 units.
                pb.WarningLevelPercent = 90;
                pb.TitleStyle = ProgressBar.DisplayStyle.Long;
                pb.TitleLayout = ProgressBar.LayoutStyle.Inline;
                pb.Size = ProgressBar.BarSize.Medium;
                htm += pb;
            }
            HelpId = "wvh_diskusage";
            SetHtml(htm);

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
