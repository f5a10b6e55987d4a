/*
 * Builds the services grid for one site. SvcsListData turns the site's virtual services into a
 * DataTable with one row per service, holding display values plus boolean flag columns.
 * ServiceList declares the columns and row actions that read those flags by field name, so the
 * names written in GetData ("ServiceID", "status", "siteenabled", "removesvc", "movesvc",
 * "hasAdvancedSettings") must match the ones used in OnInit. Action commands go on to the hosting
 * page through ParentCommandHandler.
 */
namespace Minonex.CP.ispadmin.sites
{
	using System;
	using System.Data;
	using Minonex.CP.services;
	using LanmeFen.UI.Fliplist;
	using LanmeFen.DataBase;
	using Minonex.CP.Lib;
	using LanmeFen.WVH;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.WVH.ServiceFrontendPlugin;
	using Action = LanmeFen.UI.Fliplist.Action;

    internal class SvcsListData : LanmeFen.DataSource
	{
		/// <summary>
		/// Array reference taken from siteinfo.Services when the object is built; GetData iterates
		/// it on every call instead of asking the site again.
		/// </summary>
		private VirtualServiceInfo[] m_editServiceList;
		private SiteInfo siteinfo;

		public SvcsListData(SiteInfo siteinfo)
		{
			this.siteinfo = siteinfo;
			// Sets m_editServiceList
			m_editServiceList = siteinfo.Services;
		}

		/// <summary>
		/// Builds a new table on each call, one row per service in array order; an empty service
		/// array yields an empty view.
		/// </summary>
		override protected DataView GetData()
		{
			DataTable mytblFlipData = new DataTable("Fliplist Data Table");
			DataRow myslFlipDataRow;

			mytblFlipData.Columns.Add(new DataColumn("ServiceName", typeof(System.String)));
			mytblFlipData.Columns.Add(new DataColumn("ServiceVersion", typeof(System.String)));
			mytblFlipData.Columns.Add(new DataColumn("ServiceID", typeof(System.Int32)));
			mytblFlipData.Columns.Add(new DataColumn("status", typeof(System.Boolean)));
			mytblFlipData.Columns.Add(new DataColumn("siteenabled",typeof(System.Boolean)));
			mytblFlipData.Columns.Add(new DataColumn("removesvc",typeof(System.Boolean)));
			mytblFlipData.Columns.Add(new DataColumn("movesvc",typeof(System.Boolean)));
			mytblFlipData.Columns.Add(new DataColumn("hasAdvancedSettings",typeof(System.Boolean)));

			for (int count = 0; count < m_editServiceList.Length; count++)
			{
				VirtualServiceInfo vinfo = m_editServiceList[count];				
				myslFlipDataRow = mytblFlipData.NewRow();
                myslFlipDataRow["ServiceName"]		=	_(vinfo.VirtualService.ServiceDisplayName);
                myslFlipDataRow["ServiceVersion"]	=	vinfo.VirtualService.ServiceVersion;
                // The numeric key stored here is what ServiceList substitutes for {0} in the
                // overview, edit, advanced-settings and move links.
                myslFlipDataRow["ServiceID"] = ((Key) (vinfo.VirtualService.ServiceID)).ID;
				myslFlipDataRow["status"]	=	vinfo.VirtualService.CurrentStatus;
				myslFlipDataRow["siteenabled"]	= !vinfo.VirtualService.SiteSuspended;
				// Asks ServiceHelper whether the service's plugin object can be moved; the move
				// link reads this through EnableDisplayField.
				myslFlipDataRow["movesvc"]	= ServiceHelper.IsMovable(ServiceManager.GetVirtualService(vinfo));
				// True unless both EnableServices and CurrentStatus are true: an enabled, running
				// service gets false, so removal is offered only for services that are off or
				// disabled.
				myslFlipDataRow["removesvc"] =!(vinfo.VirtualService.EnableServices & vinfo.VirtualService.CurrentStatus);
				myslFlipDataRow["hasAdvancedSettings"] = hasComponentWithParentActions(vinfo);

				mytblFlipData.Rows.Add(myslFlipDataRow);
			}
			return mytblFlipData.DefaultView;
		}

		/// <summary>
		/// Check if the service has any components with parent actions.
		/// If it does, return true otherwise false
		/// </summary>
		private bool hasComponentWithParentActions(VirtualServiceInfo vsinfo)
		{
			// Returns on the first component whose plugin exists and exposes ParentActionURLs;
			// components with no plugin (null) are skipped, and a service with no components
			// yields false.
			foreach(VirtualServiceComponentData vsc in vsinfo.VirtualServiceComponents)
			{
				IVirtualServiceComponent vcomp = ServiceManager.GetVirtualServiceComponent(vsc);
				if (vcomp != null && vcomp.ParentActionURLs != null)
				{
					return true;
				}
			}// foreach(VirtualServiceComponentData vsc in vsinfo.VirtualServiceComponents)
			return false;
		}

		/// <summary>
		/// Asks ServiceHelper for the active services on every read; nothing is cached.
		/// </summary>
		private ServiceInfo[] Services
		{
			get
			{
				ServiceInfo[] Services = null;
				
				Services  = CP.services.ServiceHelper.GetActiveServices();
				
				return Services;
			}
		}
		
	}



	internal class ServiceList : Fliplist
	{
		public ServiceList()
		{
		}

		/// <summary>
		/// Columns show in the order they are added here: status, name (and version), then actions.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			ID = "services";

			Title = _("MSGID_807"); // Services
			StatusColumn statusCol = new StatusColumn("status", _("MSGID_261"));
			statusCol.StatusOnToolTip = _("MSGID_417");
			statusCol.StatusOffToolTip = _("MSGID_367");
			AddColumn(statusCol);
			// With Globals.HasServices the name becomes a link to the service overview and a
			// version column follows; otherwise only a plain name column is shown.
			if(Globals.HasServices)
			{
				HLinkColumn serviceNameCol;
				// show Service name and version
				serviceNameCol = new HLinkColumn("ServiceName", // Data Field
					_("MSGID_980"));			// service name
				serviceNameCol.DataNavigateUrlField = "ServiceID";
				serviceNameCol.DataNavigateUrlFormatString = "org_service_overview.aspx?serviceID={0}";
				AddColumn(serviceNameCol, false, false, false);
				AddColumn("ServiceVersion", _("MSGID_537")); // service Version
			}
			else
			{
				AddColumn("ServiceName", _("MSGID_980")); // Service
			}
			ActionsColumn actions = new ActionsColumn("ServiceID", _("MSGID_892"));
			actions.Actions += new ActionLink(ActionType.Overview, "org_service_overview.aspx?serviceID={0}");

			// Edit, advanced settings, remove, status toggle and move are added only for logins
			// with the serviceadmin role; other logins get overview and components.
			if(ConnectionManager.CurrentProvEngine().Login.HasRole(SecondaryLoginRole.serviceadmin))
			{
				actions.Actions += new ActionLink(ActionType.Edit, "org_service_edit.aspx?serviceID={0}&returnTo=service_list.aspx");

				if(!Globals.IsAppliance)
				{
					ActionLink advancedSettings = new ActionLink(ActionType.User, "org_service_advanced_settings.aspx?serviceID={0}");
					advancedSettings.EnableDisplayField = "hasAdvancedSettings"; // Show this action only if service has advanced settings
					advancedSettings.Init("user_actions", _("MSGID_37"));
					actions.Actions += advancedSettings;
				}


				// remove action active only if site is not suspended and services are not suspended
				actions.Actions += new Action("removesvc", ActionType.RemoveItem);
				// Status toggle driven by the "siteenabled" and "status" columns of the row.
				actions.Actions += new Action("siteenabled", "status", ActionType.UserStatus, _("MSGID_552"), _("MSGID_EE6B"));
				if(!Globals.IsAppliance)
				{
					// The move link is shown per row only when "movesvc" is true.
					ActionLink move = new ActionLink(ActionType.User, "service_move.aspx?returnTo=service_list.aspx&serviceID={0}");
					move.EnableDisplayField = "movesvc";
					move.Init("move", _("MSGID_871"));
					actions.Actions += move;
				}
			}

			actions.Actions += new Action("components", _("MSGID_829"),"Shortcuts\\component_list.gif");
			// handle action cmd
			actions.Command +=new System.Web.UI.WebControls.CommandEventHandler(this.ParentCommandHandler);
			// Fixed 180-pixel width for the actions cell.
			actions.ItemStyle.Width = new System.Web.UI.WebControls.Unit(180, System.Web.UI.WebControls.UnitType.Pixel);

			AddColumn(actions);
		}
	}
}
