/*
 * Page that lists the PTR records of one reverse zone and lets the user remove them. RenderForm
 * binds a DNSRecordList in reverse-pointer mode to a DNSRecordListData fed by the backend for the
 * chosen zone. It routes the list's commands to OnDNSRecordListCommand. Remove deletes the clicked
 * record and reloads the list; edit sends the user to the zone list.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen;
using LanmeFen.UI;
using Minonex.Ssl.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.Collections;
using Minonex.WVH.Collections.ServiceFrontend;
using LanmeFen.WVH;
using ErrorHandler = LanmeFen.UI.ErrorHandler;
using LanmeFen.UI.I18N;

namespace Minonex.Services.DNS
{
	public class msdns_revlist : DNSISPAdminPage
	{
		/// <summary>
		/// The RevZoneName query parameter takes priority over the session. The chosen zone is
		/// written back to SelectedZone so the toolbar and the add-PTR page see it. If there is no
		/// zone at all, an exception is raised.
		/// </summary>
		private string GetSelectedZone()
		{
			string zone = null;
			if(!String.IsNullOrEmpty(Request.QueryString["RevZoneName"]))
				zone = Request.QueryString["RevZoneName"];
			else
			try
			{
				zone = (string)Context.Session["SelectedZone"];
			}
			catch (Exception)
			{
				zone=null;
			}
			if (null!=zone && ""!=zone)
			{
				Context.Session["SelectedZone"] = zone;
				return zone;
			}
			else
				throw new Exception("Unknown Zone Name");
		}
		private void OnDNSRecordListCommand(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			// The clicked record's host, type and data are kept in session, and the delete call
			// reads them back from there.
			DNSRecord Record = (DNSRecord)e.CommandArgument;
			this.Session["DNSHost"] = Record.Host;
			this.Session["DNSRecordType"] = Record.Type;
			this.Session["DNSData"] = Record.Data;

			switch (e.CommandName)
			{
				case "remove":
					try
					{
						SCIBackend.DeleteDNSPtr((string)this.Session["DNSHost"], 
							(string)this.Session["DNSRecordType"], (string)this.Session["DNSData"],
							GetSelectedZone());
						Response.Redirect("revlist.aspx?RevZoneName=" + GetSelectedZone());
					}
					catch (Exception ex)
					{
						string error_msg = _("MSGID_DNS_280BFFB8");
						ErrorHandler MyError = new ErrorHandler(LanmeFen.UI.Severity.INTERNAL_ERROR,
							error_msg, ex);
						// On failure the list is not reloaded and the error is shown on this page.
						SetErrorMessage(String.Format(_("MSGID_DNS_8C38E5B"), Helper.GetLocalizedMessage(ex)));
					}
					break;

				case "edit":
					Response.Redirect("ListZones.aspx");
					break;
			} // end switch
		}
	
		public override void RenderForm()
		{
			SetDiveInToolbar(new DnsRevSingularToolbar(GetSelectedZone()));
			Html PageHtml = new Html();
			DNSRecordList DNSRecordListing = new DNSRecordList();
			DNSRecordListing.isRevPtr = true;
			DNSRecordListing.zonename =	GetSelectedZone();
			DNSRecordListing.DataSource = new DNSRecordListData(SCIBackend, GetSelectedZone());
			DNSRecordListing.Command += new System.Web.UI.WebControls.CommandEventHandler(this.OnDNSRecordListCommand);
			HelpId="wvh_viewing_the_list_of_DNS_zones";
			DNSRecordListing.GlobalActions.Add( new ToolbarLink ( _("MSGID_DNS_12379908"),"AddRecord.aspx?type=PTR"));			
			PageHtml += DNSRecordListing;
			SetHtml(PageHtml);
		}

	}	
} // namespace Minonex.Services.DNS
