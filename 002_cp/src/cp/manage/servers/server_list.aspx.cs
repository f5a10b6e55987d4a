namespace Minonex.CP.ispadmin.sdpmgmt
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Minonex.CP.Lib;
	using LanmeFen.DataBase;
	using LanmeFen.MinonexDiagnostics;
	using LanmeFen.UI;
	using Minonex.WVH;

	public class server_list : ISPAdminPage
	{
	    private SystemServersFliplist list;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
        
		protected void Action_Command(object sender, CommandEventArgs e)
		{
			int id = Convert.ToInt32(e.CommandArgument);

			switch (e.CommandName)
			{
				case "reboot" :
					try 
					{
						ConnectionManager.CurrentProvEngine().RebootSystemServer(new SystemServerKey(id));
					}
					catch (Exception exp)
					{
						SetErrorMessage(_("MSGID_440"), exp);
					}
					break;

				case "suspendresume?suspend":
					try
					{
						ConnectionManager.CurrentProvEngine().SuspendSystemServer(new SystemServerKey(id));
					}
					catch(Exception exp)
					{
						SetErrorMessage(_("MSGID_135"), exp);
					}
					finally 
					{
						list.InvalidateCache();
					}
					break;

				case "suspendresume?resume":
					try
					{
						ConnectionManager.CurrentProvEngine().ResumeSystemServer(new SystemServerKey(id));
					}
					catch(Exception exp)
					{
						SetErrorMessage(_("MSGID_1165"), exp);
					}
					finally 
					{
						list.InvalidateCache();
					}
					break;

				default :
					SetErrorMessage(_("MSGID_591"));    // Internal error, no option chosen
					break;
			}
		}

		public override void RenderForm()
		{
			// Create our html
			Html h = new Html();

			// each user needs the right role to access this page    
			if (RequireRole(SecondaryLoginRole.SDPMGR))
			{
				// create the list beforehand (because there is no place for the toolbar) 
				list = new SystemServersFliplist();
        
				HelpId = "sdm_system_servers";
				
				// setup the fliplist
				list.DataSource = new SystemServersDataSource();
				list.Command += new CommandEventHandler(Action_Command);

				// add to the body of the html table
				h += list;
			}

			// set the html
			SetHtml(h);
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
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
}
