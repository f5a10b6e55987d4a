/*
 * Lists administrators. When the Operations role check passes, list builds an AdminsList fliplist
 * fed by AdminList, with a link to add.aspx. AdminsList defines the role filters, the status, name
 * and role columns, and per-row overview and edit actions. Each name and action link passes the
 * row's UserName to overview.aspx or edit.aspx as AdminName.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.UI; 
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class list : ISPAdminPage
	{
		#region Event Handlers
		
		private void Page_Load(object sender, EventArgs e)
		{
			// Clearing the Admin Name so that any Overview Page from the List Clear
			// The Stale Data.
			Globals.LoginLevelData["AdminName"] = "";
		}
		#endregion
		#region Overloads

		public override void RenderForm()
		{
			Html html = new Html();

			if (RequireRole(SecondaryLoginRole.Operations))
			{
				AdminsList l = new AdminsList();
				this.HelpId = "list_admins";
				l.DataSource = new AdminList();
				
				l.GlobalActions.Add(new ToolbarLink(_("MSGID_56"), "add.aspx"));
				html += l;
			}
			
			SetHtml(html);
		}
		#endregion

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new EventHandler(Page_Load);
		}
		#endregion
	}

	public class AdminsList : Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			ID = "admins";
			Title = _("MSGID_54");
						
			if(Globals.HasAdminRoles)
			{
				// The filters compare against the numeric Role column from AdminList; the first
				// has no comparison and shows everyone.
				Filters.Values = 
					new Filter[]
						{
							new Filter(_("MSGID_276")),
							new Filter(_("MSGID_1074"),
								new Comparison("Role", 0)),
							new Filter(_("MSGID_592"),
								new Comparison("Role", 1)),
							new Filter(_("MSGID_1112"),
								new Comparison("Role", 2)),
						};
			}

			// Column names such as enabled, FullName, UserName and AdminRole must match the
			// columns AdminList creates.
			StatusColumn status_col = new StatusColumn(
				"enabled",
				_("MSGID_261")
				);
			status_col.StatusOnToolTip = _("MSGID_992");
			status_col.StatusOffToolTip = _("MSGID_283");
			AddColumn(status_col);

			HLinkColumn column;
			column = new HLinkColumn("FullName", _("MSGID_1035"));
			// {0} is replaced with the row's UserName, so a click opens overview.aspx for that
			// admin, and AdminBasePage.ReadQueryString stores the name there.
			column.DataNavigateUrlField = "UserName";
			column.DataNavigateUrlFormatString = 			
				"overview.aspx?AdminName={0}";
			AddColumn(column, true, true, false);

			column = new HLinkColumn("UserName", _("MSGID_179"));
			column.DataNavigateUrlField = "UserName";
			column.DataNavigateUrlFormatString = 
				"overview.aspx?AdminName={0}";
			AddColumn(column, true, true, false);

			if (Globals.HasAdminRoles)
			{
				AddColumn("AdminRole", _("MSGID_379"), false, false, false);
			}

            ActionsColumn actions = new ActionsColumn("UserName", _("MSGID_892"));
            IProvEngineConn provcon = ConnectionManager.CurrentProvEngine();
            actions.Actions += new ActionLink(
				ActionType.Overview,
				"overview.aspx?AdminName={0}"
				);
            // The edit action is offered only when the current login has the Operations flag; the
            // overview action is always present.
            if (provcon.Login.IsOperations)
            {

                actions.Actions += new ActionLink(
                    ActionType.Edit,
                    "edit.aspx?AdminName={0}"
                    );
            }

            // Action commands are passed on to the fliplist's ParentCommandHandler.
            actions.Command += new CommandEventHandler(ParentCommandHandler);
			actions.ItemStyle.Width = new Unit(120, UnitType.Pixel);
							
			AddColumn(actions);
		}
	}
}
