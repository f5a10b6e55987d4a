/*
 * Shows the detail of one logged action, chosen by the actionID query-string value. The parsed id
 * is written to the login-level data store and ActionID is then read back from that store, so a
 * later request without the parameter still shows the same action. OnInit reads the id before base
 * initialization, and RenderForm reads it again. RenderForm then builds the detail table and the
 * markup after it from one of two helper classes, depending on whether the action belongs to an
 * import user, and passes the result to SetHtml.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.Interfaces;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;
using Minonex.Interfaces.Logging;

using Minonex.CP.common.widgets.actionlog;

namespace Minonex.CP.ispadmin.logs
{
	/// <summary>
	/// Summary description for actionlog_detail.
	/// </summary>
	public class actionlog_detail : ISPAdminPage
	{

        #region Variables

        /// <summary>
        /// Stays -1 only until ReadQueryString copies in the stored selection.
        /// </summary>
        protected int ActionID = -1;

        #endregion

        #region Event Handlers
        
        protected override void OnInit(EventArgs e)
        {
            // Runs before base.OnInit, so ActionID is already set when base initialization runs.
            this.ReadQueryString();
            base.OnInit(e);
        }

        #endregion


        #region Utility methods
        protected virtual void ReadQueryString()
        {
            if ( this.Request.QueryString["actionID"] != null )
            {
                // this is coming from log page
                try
                {
                    int actionId = int.Parse(this.Request.QueryString["actionID"]);                    
                    Globals.LoginLevelData["selectedactionid"] = actionId;
                }
                catch(Exception excp)
                {
                    // A non-numeric or out-of-range actionID is wrapped in InternalErrorException,
                    // and nothing is stored.
                    throw new InternalErrorException(_("MSGID_355"), excp);
                }
            }
            
            // Taken from the store rather than from the parsed local. A link with actionID=42
            // stores 42, and a later postback without the parameter still gets 42.
            this.ActionID = (int) Globals.LoginLevelData["selectedactionid"];
        }


		public override void RenderForm()
		{
			Html html_canvas = new Html();
			HelpId = "action_log_overview";			
            
            this.ReadQueryString();
            // The import-user check selects which helper class renders both the table and the
            // trailing markup.
            if (ActionLogCommon.IsImportUser(this.ActionID))
            {
                html_canvas += ActionLogCommonX.ActionDetailTable(this.ActionID);
                html_canvas += ActionLogCommonX.tmpfunction();                                
            }
            else
            {
                html_canvas += ActionLogCommon.ActionDetailTable(this.ActionID);
                html_canvas += ActionLogCommon.tmpfunction();                
            }

            this.SetHtml(html_canvas);
		}

		
        #endregion Utility methods
    }
}
