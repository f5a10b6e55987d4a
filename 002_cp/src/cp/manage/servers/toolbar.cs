/*
 * Provides the per-server toolbar used by the detail and edit pages. It keeps the server record it
 * was built with, lists navigation links and state-dependent commands, and runs those commands
 * against the provisioning engine itself. OnInit reads the record for the item URLs and the
 * enabled check, so a non-null record must be passed to the constructor. A failed command shows an
 * error on the page. On success, remove, suspend and resume redirect, while reboot stays on the
 * page.
 */
namespace Minonex.CP.ispadmin.sdpmgmt
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using LanmeFen.UI;
	using Minonex.CP.Lib;
	using Minonex.WVH;

	public class SingularToolbar : IEToolbar
	{
		private SystemServerData info;

		public SingularToolbar(SystemServerData info) {
			this.info = info;
			ToolbarCommand += new CommandEventHandler(OnToolbarCommand);
			MenuPosition = Position.ON_TOP;
			NeedSeparator = true;
		}

		void OnToolbarCommand(object sender, CommandEventArgs e) 
		{

			switch(e.CommandName) {
				case "remove" :
					try {
						ConnectionManager.CurrentProvEngine().DeleteSystemServer(info.SystemServerID);
						// Passing false does not end the response, so no ThreadAbortException is
						// raised inside this try and reported as a delete failure.
						this.Context.Response.Redirect("server_list.aspx", false);
					}
					catch (Exception ex) {
						Page.SetErrorMessage(_("MSGID_1069"), ex);
					}
					break;

				case "reboot":
					try
					{
						ConnectionManager.CurrentProvEngine().RebootSystemServer(info.SystemServerID);
					}
					catch (Exception exp)	
					{
						Page.SetErrorMessage(_("MSGID_440"), exp);
					}
					break;

				case "suspendresume?suspend":
					try
					{
						ConnectionManager.CurrentProvEngine().SuspendSystemServer(info.SystemServerID);
						// Reloading the detail page fetches the server again, so the items reflect
						// its new state.
						this.Context.Response.Redirect("server_detail.aspx?id=" + info.SystemServerID.ID.ToString(), false);
					}
					catch(Exception exp)
					{
						Page.SetErrorMessage(_("MSGID_135"), exp);
					}
					break;

				case "suspendresume?resume":
					try
					{
						ConnectionManager.CurrentProvEngine().ResumeSystemServer(info.SystemServerID);
						this.Context.Response.Redirect("server_detail.aspx?id=" + info.SystemServerID.ID.ToString(), false);
					}
					catch(Exception exp)
					{
						Page.SetErrorMessage(_("MSGID_1165"), exp);
					}
					break;
			}
		}


		protected override void OnInit(EventArgs e)
		{
			//            name                           command                                   dive-in? icon
			AddItem (_("MSGID_19") /* "Overview"       */,"server_detail.aspx?id=" + info.SystemServerID.ID.ToString(), "overview");
			AddItem (_("MSGID_31") /* "Edit"           */,"server_edit.aspx?id=" + info.SystemServerID.ID.ToString()  , "edit"); 

			// While the server is enabled, only suspend is active; reboot and remove are listed as
			// disabled, each with a reason text.
			if (info.IsEnabled)
			{
				AddItem(_("MSGID_188") /* "Suspend" */ , "suspendresume?suspend");
				AddDisabledItem (_("MSGID_542") /* "Reboot" */,"reboot", _("MSGID_1056"));
				AddDisabledItem (_("MSGID_22") /* "Remove" */,"remove", _("MSGID_769") /* "Server is enabled. Please disable server" */);
			}
			else
			{
				AddItem (_("MSGID_407") /* "Resume" */ , "suspendresume?resume");
				AddItem (_("MSGID_542") /* "Reboot" */,"reboot");
				AddItem (_("MSGID_22") /* "Remove" */,"remove");
			}
		}            
	}
}
