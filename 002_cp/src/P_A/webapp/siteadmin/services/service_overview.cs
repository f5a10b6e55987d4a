/*
 * Lists the components of one service in the working domain. The service comes from the serviceID
 * query string when present. Otherwise it is the ServiceKey the services list page stored in
 * login-level data under SelectedService before redirecting. RenderForm binds a
 * ServiceComponentsList to ServiceComponentsListData for that site and service ID and routes the
 * list's commands to ActionHandler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;
using Minonex.CP;
using Minonex.CP.services;
using Minonex.CP.Lib.WebUtil;
using Action = LanmeFen.UI.Fliplist.Action;

namespace Minonex.CP.siteadmin.services
{
	public partial class service_overview : SiteAdminPage
	{
		public ServiceComponentsList list;
		public override void RenderForm()
		{
			string siteName = Globals.WorkingDomain;

			// extract the service ID from the query string.
			if (Request.QueryString["serviceID"] != null)
			{
				// int.Parse throws on a non-numeric serviceID, so a bad value stops here before
				// anything is stored.
				Globals.LoginLevelData["SelectedService"] = new ServiceKey (int.Parse(Request.QueryString["serviceID"]));
			}

			// end of validation

			ServiceKey key = Globals.LoginLevelData["SelectedService"] as ServiceKey;
			// The as-cast yields null both when nothing was stored and when a different type was
			// stored; either case throws.
			if ( key == null ) throw new Exception ( _("MSGID_875") );
			list = new ServiceComponentsList ();
			HelpId = "list_service_components";
			list.DataSource = new ServiceComponentsListData ( siteName, key.ID );
			list.Command += new CommandEventHandler ( ActionHandler );

			Html mainHtml = new Html ();
			mainHtml += list;

			SetHtml (mainHtml);
		}
	}

	public class ServiceComponentsList : Fliplist
	{
		override protected void OnInit (EventArgs e)
		{
			base.OnInit (e);

			ID = "services";

			Title = _("MSGID_39");
			ShowAlwaysAllItems = true;
			ActionsColumn gac = new ActionsColumn ("servicecomp", _("MSGID_892"));
			gac.Actions += new Action ("hasoverview", ActionType.View);
			gac.Actions += new Action ("isconfigurable", ActionType.Edit);
			gac.Command += new CommandEventHandler(this.ParentCommandHandler);
			AddColumn (gac);
			StatusColumn sc = new StatusColumn ("status", _("MSGID_261"));
			sc.StatusOnToolTip = _("MSGID_967");
			sc.StatusOffToolTip = _("MSGID_1177");
			AddColumn (sc);
			HLinkColumn name = new HLinkColumn ("hasoverview",
				"ServiceComponentName", _("MSGID_1035"));
			name.DataNavigateUrlField = "overviewurl";
			// With encoding off and the format string {0}, the overviewurl value becomes the link
			// target exactly as stored.
			name.EncodeUrl = false;
			name.DataNavigateUrlFormatString = "{0}";
			AddColumn (name, true, false, false);
			AddColumn ("ServiceComponentVersion", _("MSGID_537"));
		}
	}
}
