/*
 * Shows the restart confirmation form only at ISP level. Each command first looks up the ID of the
 * first system server. "no" returns to the resources overview. "yes" asks the provisioning engine
 * to reboot that server and shows an error on failure, while letting ThreadAbortException pass
 * through.
 */
namespace Minonex.CP.ispadmin.appliance
{
	using System;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
    using Minonex.ISP.Lib;
    using LanmeFen.Backend;
    using Minonex.Win32;
    using Minonex.CP.Lib;
    using Minonex.WVH;
    using System.Web.UI.WebControls;


	/// <summary>
	/// This page allows the admin to restart the server.
	/// </summary> 
	public class restart_server : ISPAdminPage
	{
        #region Private Members

        /// <summary>
        /// Records the total count of the last server lookup in getserverID.
        /// </summary>
        private int itemCount = 0;
		
		//server info page
		private restartServerForm m_restartServerForm;
        /// <summary>
        /// Keeps its previous value, 0 on a new page instance, when the lookup returns no servers.
        /// </summary>
        int serverid;

		#endregion

        public int getserverID(LanmeFen.DataBase.SearchObject search)
        {

            SystemServerList list;
            try
            {
                list = ((IProvEngine)(Minonex.CP.ConnectionManager.CurrentProvEngine())).GetSystemServerList(search);

                itemCount = list.totalCount;
                
            }
            catch (Exception e)
            {
                // Reports the failure and substitutes an empty list so the code below still runs;
                // serverid is then left unchanged.
                SetErrorMessage(_("MSGID_1179"), e);
                list = new SystemServerList();
                list.servers = new SystemServerData[0];
                list.totalCount = 0;
            }
            //Get server ID
            if (list.servers.Length > 0)
                serverid = list.servers[0].SystemServerID.ID;

            // Assigns the first server's ID again, which gives the same result as the check above.
            foreach (SystemServerData server in list.servers)
            {
                serverid = server.SystemServerID.ID;
                break;
            }
          

            return serverid;
        }

        /// <summary>
        /// Function to listener and make the action to be done when the reset button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_Action_Handler(object sender, CommandEventArgs e)
        {
            LanmeFen.DataBase.SearchObject s = new LanmeFen.DataBase.SearchObject();
            // Looked up for every command, including "no".
            int serverId = Convert.ToInt32(getserverID(s));
            
            switch (e.CommandName)
            {
                case "no":
                    // Passing false lets the current request continue instead of ending it at this
                    // call.
                    Response.Redirect("resources/overview.aspx", false);
                    break;

                case "yes":
                    IProvEngineConn provEngineConnection = ConnectionManager.CurrentProvEngine();
                    try
                    {
                        ((IProvEngine)ConnectionManager.CurrentProvEngine()).RebootSystemServer(new SystemServerKey(serverId));
                        
                    }
                    catch (System.Threading.ThreadAbortException ex)
                    {
                        // Caught before the general handler so a thread abort is not shown as a
                        // reboot error.
                        throw ex; //Added this bit for it allow Thread abortion, excpetion.
                    }
                    catch (Exception ex)
                    {
                        SetErrorMessage(_("MSGID_388D68CF"), ex);
                    }

                    break;

            }
        }

		/// <summary>
		/// Render the form
		/// </summary>
		public override void RenderForm()
		{
            
			Html body = new Html();
			// At any other level, only a fixed text is rendered and no command handler is
			// attached.
			if (Globals.IsISP)
			{
				m_restartServerForm = new restartServerForm();
				HelpId = "appliance_restart_server";
				m_restartServerForm.Command += new CommandEventHandler(Form_Action_Handler);
                
				body += m_restartServerForm;
			}
			else
			{
				body += new System.Web.UI.LiteralControl("This page is not available at this level");
			}

			SetHtml(body);
		}

    
    }
}
