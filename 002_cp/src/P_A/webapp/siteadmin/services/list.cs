using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;
using Minonex.CP;
using Minonex.CP.services;
using Action = LanmeFen.UI.Fliplist.Action;


namespace Minonex.CP.siteadmin.services
{
	/// <summary>
	/// Summary description for list.
	/// </summary>
	public class list : SiteAdminPage
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// reset login level data that might have been set on the
			// service frame of reference
			Globals.LoginLevelData["ServiceID"] = "";
			if (Globals.IsAppliance)
			{
				Globals.LoginLevelData["SelectedService"] = new ServiceKey (1);
				Response.Redirect ("service_overview.aspx",false);
			}
		}

		public override void RenderForm()
		{
			Html ctlHtml = new Html();
			string site = Globals.WorkingDomain;
			ServicesList tables = new ServicesList();
			HelpId = "list_services";
			tables.DataSource = new ServicesListData( site );
			tables.Command += new CommandEventHandler(Action_Command);
			ctlHtml += tables;
			SetHtml (ctlHtml);
		}

		protected void Action_Command(object sender, CommandEventArgs e)
		{
			if (e.CommandName != "overview") return;
			int serviceID = Convert.ToInt32( e.CommandArgument );
			Globals.LoginLevelData["SelectedService"] = new ServiceKey ((int)serviceID);

			Response.Redirect ("service_overview.aspx",false);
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

	internal class ServicesList : Fliplist
	{
		override protected void OnInit (EventArgs e)
		{
			base.OnInit (e);

			ID = "services";

			Title = _("MSGID_23");
			ShowAlwaysAllItems = true;
			ActionsColumn gac = new ActionsColumn ("ServiceID", _("MSGID_892"));
			gac.Actions += Action.View;
			gac.Command += new CommandEventHandler(this.ParentCommandHandler);
			AddColumn (gac);
			StatusColumn sc = new StatusColumn ("status", _("MSGID_261"));
			sc.StatusOnToolTip = _("MSGID_417"); ;
			sc.StatusOffToolTip = _("MSGID_367"); ;
			AddColumn (sc);
			AddColumn ("ServiceName", _("MSGID_980"));
			AddColumn ("ServiceVersion", _("MSGID_537"));
			IconsColumn cc = new IconsColumn ("servicecomp", _("MSGID_39"));
			AddColumn (cc);
		}
	}

	internal class ServicesListData : DataSource
	{
		private string _siteName;

		public ServicesListData (string siteName)
		{
			_siteName = siteName;
		}

		protected override DataView GetData()
		{
			// get the full list of services from the site
			SiteInfo info = ConnectionManager.CurrentProvEngine().GetSiteInfo(new OUKey(_siteName));
			VirtualServiceInfo[] svcInfos = info.Services;

			DataTable tbl = new DataTable("Fliplist Data Table");
			tbl.Columns.Add (new DataColumn ("ServiceName", typeof(string)));
			tbl.Columns.Add (new DataColumn ("ServiceVersion", typeof(string)));
			tbl.Columns.Add (new DataColumn ("ServiceID", typeof(int)));
			tbl.Columns.Add (new DataColumn ("servicecomp", typeof(string)));
			tbl.Columns.Add (new DataColumn ("status", typeof(bool)));

			foreach ( VirtualServiceInfo svcInfo in svcInfos )
			{
				DataRow row = tbl.NewRow ();
				row["ServiceName"] = _(svcInfo.VirtualService.ServiceDisplayName);
				row["ServiceVersion"] = svcInfo.VirtualService.ServiceVersion;
				row["ServiceID"] = svcInfo.VirtualService.ServiceID.ID;
				row["status"] = svcInfo.VirtualService.CurrentStatus;

				LanmeFen.LocalLog.Info(String.Format("{0} {1}", _("MSGID_2DF7B9F4"), _(svcInfo.VirtualService.ServiceDisplayName)));

				// now that we have the service we need to retrieve an icon list to be
				// displayed for it, as well as the status and set it in the row
				MinonexIconsList iconList = new MinonexIconsList ();
				foreach (VirtualServiceComponentData comp in svcInfo.VirtualServiceComponents)
				{
					ServiceComponentID scID = new ServiceComponentID (comp.Name, comp.Version);
					IVirtualServiceComponent vsc = ServiceManager.GetVirtualServiceComponent (comp);
					if (vsc != null && vsc.IconURL != null)
					{
						LocalLog.Info("  Adding icon for service component: " + vsc.IconURL);
						iconList += new MinonexIcon (vsc.IconURL, String.Format ("{0} {1}", _(comp.DisplayName), comp.Version));
					}
				}
				row["servicecomp"] = iconList;

				tbl.Rows.Add (row);
			}

			return tbl.DefaultView;
		}
	}
}
