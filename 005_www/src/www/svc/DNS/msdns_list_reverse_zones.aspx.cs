using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.I18N;
using Minonex.Ssl.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.Collections;
using Minonex.WVH.Collections.ServiceFrontend;
using ErrorHandler = LanmeFen.UI.ErrorHandler;

namespace Minonex.Services.DNS
{
	public class msdns_list_reverse_zones : DNSISPAdminPage
	{
		private DNSRevZoneListData dataSource;

		
		/////////////////////////////////////////////////////////////////////////////////
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{

				this.EnsureChildControls();
			}
		}
		
		private void OnDNSZoneListCommand(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			try
			{
				Context.Session["SelectedZone"] = dataSource.Data[Convert.ToInt32(e.CommandArgument)];
			}
			catch(Exception Ex)
			{
				throw new Exception(String.Format(_("MSGID_DNS_4F2220E"), Ex.Message));
			}

			switch (e.CommandName)
			{
				case "listRecord":
					Response.Redirect("revlist.aspx?RevZoneName=" + (string) Context.Session["SelectedZone"]);
				break;

				case "remove":
					try
					{
						SCIBackend.DeleteZone((string) Context.Session["SelectedZone"]);
					}
					catch (Exception ex)
					{
						string error_msg = _("MSGID_DNS_10A54435");
						ErrorHandler MyError = new ErrorHandler(LanmeFen.UI.Severity.INTERNAL_ERROR,
							error_msg, ex);
						SetErrorMessage(String.Format(_("MSGID_DNS_9D03E1D"), Helper.GetLocalizedMessage(ex)));
						return;
					}
					Response.Redirect("ListZones.aspx");
					break;
			} // end switch
		}
		
		public override void RenderForm()
		{
			SetDiveInToolbar(new DnsRevZoneSingularToolbar());
			// Create an instance of the form class, set up session variables, 
			// etc
			string[] ZoneRecords = null;
			Html PageHtml = new Html();
			DNSRevZoneList ReverseZoneList = new DNSRevZoneList();
			
			ZoneRecords = SCIBackend.GetZones();
			
			//Add the Data Souce.
			ReverseZoneList.DataSource = dataSource = new DNSRevZoneListData(ZoneRecords);
			//Add a Control.
			ReverseZoneList.Command += new CommandEventHandler(OnDNSZoneListCommand);
			HelpId="wvh_dns_listing_reverse_zones";
			//Add a global action link
			ReverseZoneList.GlobalActions.Add( new ToolbarLink ( _("MSGID_DNS_D44888E"),"AddZone.aspx"));
			//Add the Zone List into the html container
			PageHtml += ReverseZoneList;
			// Set the contents of the body tag (minus the <body></body> tags)
			// to the HTML output buffer of PageHtml.
			SetHtml(PageHtml);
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
			this.ID="msdns_list_reverse_zones";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}	
} // namespace Minonex.Services.DNS
