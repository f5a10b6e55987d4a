/*
 * Shows the detail of one action-log entry. The action ID comes from the actionID query string
 * when one is present, and that ID is first stored in login-level data under selectedactionid.
 * Without a query-string ID, the value stored there earlier is used; the list page's command
 * handler stores it there. RenderForm reads the ID, then asks IsImportUser which helper to use. It
 * appends that helper's detail table and tmpfunction output.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;
using Minonex.CP.common.widgets.actionlog;


namespace Minonex.CP.siteadmin.logs
{
	/// <summary>
	/// Summary description for actionlog_detail.
	/// </summary>
	public class actionlog_detail : SiteAdminPage
	{
		private int ActionID = -1;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				EnsureChildControls();
			}
		}

		public override void RenderForm ()
		{
			Html ctlHtml = new Html();
			HelpId = "action_log_overview";

			ReadQueryString();
			if (ActionLogCommon.IsImportUser(ActionID))
			{
				ActionLogCommonX.RecreateFirstLevel = false;
				ctlHtml += ActionLogCommonX.ActionDetailTable(ActionID);
				ctlHtml += ActionLogCommonX.tmpfunction ();
			}
			else
			{
				ctlHtml += ActionLogCommon.ActionDetailTable(ActionID);
				ctlHtml += ActionLogCommon.tmpfunction ();
			}

			SetHtml (ctlHtml);
		}

		private void ReadQueryString()
		{
			if (Request.QueryString["actionID"] != null)
			{
				try
				{
					int actionID = int.Parse(Request.QueryString["actionID"]);
					Globals.LoginLevelData["selectedactionid"] = actionID;
				}
				catch (Exception e)
				{
					// A non-numeric actionID fails int.Parse, so nothing is stored and the error
					// surfaces wrapped in InternalErrorException.
					throw new InternalErrorException (_("MSGID_355"),e);
				}
			}
			// The ID is always read back from login-level data, so a query-string ID and one left
			// by an earlier page take the same path.
			ActionID = (int)Globals.LoginLevelData["selectedactionid"];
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
}
