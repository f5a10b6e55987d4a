/*
 * Lists resellers and handles their row commands. RenderForm builds the list from
 * ResellersDataList, routes its Command event to ActionHandler, and adds an add-reseller link only
 * for operations users. "diveIn" logs into the chosen reseller and redirects to the reseller admin
 * path. "remove" starts an asynchronous delete and sends the user to a status page, or to
 * force_delete.aspx when the reseller's services can't be reached.
 */
namespace Minonex.CP.ispadmin.reseller {
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Threading;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.Fliplist;
	using LanmeFen.DataBase;
	using Minonex.WVH;
	using Minonex.WVH.Utilities;
	using Minonex.CP.Lib;
	using Minonex.CP.common;

	public class ListReseller : ISPAdminPage {
		
		private void Page_Load (object sender, EventArgs e)
		{
			Globals.LoginLevelData ["selectedReseller"] = "";
		}

		public override void RenderForm()
		{
			Html output = new Html();

			ResellersList resellers = new ResellersList ();
			HelpId = "list_resellers";
			resellers.DataSource = new ResellersDataList();
			resellers.Command +=new CommandEventHandler(ActionHandler);

			if (Globals.IsOperations) {
				resellers.GlobalActions.Add
					(new ToolbarLink
					 (_("MSGID_18"),
					  "add_reseller.aspx"
					  )
					 );
			}

			output += resellers;
			SetHtml (output);
		}

		public void ActionHandler (object sender, CommandEventArgs e)
		{
			string argument = (string)e.CommandArgument;
			switch (e.CommandName) {
				case "diveIn":
					try {
						ConnectionManager.AutoLogin(argument);
						
					}
					catch (Exception ex) {
						SetErrorMessage(_ ("MSGID_297"), ex);
						// Returning here skips the redirect, so the error message stays on this
						// page.
						return;
					}
					// Passing false lets the request finish instead of aborting the thread.
					Response.Redirect(Globals.ResellerAdminPath, false);
				break;
				case "remove":
					//verify argument is Name
					new OUKey(argument);
					IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
					string token;
					try {
						token = conn.AsyncDeleteReseller (new OUKey(argument), false);
						string removeMsgUrl = "force_delete.aspx?resellerName="+ HtmlUtil.UrlEncode(argument);
						
						ISPAdminGlobals.RedirectToAsyncStatusPage (token, "list.aspx", removeMsgUrl);
					}
					catch (ThreadAbortException ex) {
						throw ex;
					}
					catch (Exception ex) {
						SDPException sdpEx = ex as SDPException;
						// The match is on the type name's suffix in the exception details. Any
						// other error is shown with MSGID_638.
						if ((sdpEx != null) && 
							sdpEx.ExcDetails.Type.EndsWith ("CannotAccessServicesException"))
						{
							Context.Response.Redirect("force_delete.aspx?resellerName="+ HtmlUtil.UrlEncode(argument), false);
						}
						else
						{
							SetErrorMessage (_("MSGID_638"), ex);
						}
					}
				break;
			}
		}
	
		protected override void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
