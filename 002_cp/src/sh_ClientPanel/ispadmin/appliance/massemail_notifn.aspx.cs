/*
 * Hosts MassEmailTemplateForm and sends one mail per selected recipient. Every form command first
 * refetches the reseller and site lists into rList and adminList, which mysendMail reads. "reset"
 * redirects back to the page. "send" runs mysendMail when the page validates and shows any
 * exception as an on-page error. mysendMail takes subject, sender and body from the form, requires
 * at least one selected entry, takes each address from the text before the first '[', sends, and
 * then redirects.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP.Lib;
using Minonex.ISP.Lib;
using Minonex.ISP.Lib.UI;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CrossPlatformSupport;     


namespace Minonex.CP.ispadmin.appliance
{
	/// <summary>
	/// This page sends a mass email to the selected resellers and site administrators.
	/// </summary> 
	public class MassEmail_Notifn : ISPAdminPage
	{
		#region Private Members

		private MassEmailTemplateForm m_MassEmailTemplateForm;
        /// <summary>
        /// Set by getreserllerlist and getadminlist; mysendMail reads them and needs them set
        /// before it is called.
        /// </summary>
        ResellerDataList rList;
        SiteInfoList adminList;

        ListItemCollection resadminusers;
        ListItemCollection orgadminusers;
        string subject;
        string fromAddress;
        string data;
		#endregion
        
        public ResellerDataList getreserllerlist(LanmeFen.DataBase.SearchObject s)
        {
            IProvEngineConn provEngineConnection = Minonex.CP.ConnectionManager.CurrentProvEngine();
            rList = provEngineConnection.GetResellerDataList(s);
            return rList;
        
        }

        public SiteInfoList getadminlist(LanmeFen.DataBase.SearchObject s)
        {
            IProvEngineConn provEngineConnection = Minonex.CP.ConnectionManager.CurrentProvEngine();
            adminList = provEngineConnection.GetSiteInfoList(s, false);
            return adminList;
        }

        public void mysendMail()
        {

            // The form properties are keyed by the row IDs defined in MassEmailTemplateForm.
            Hashtable ht = (Hashtable)m_MassEmailTemplateForm.GetFormProperties();
            // Starts as an empty collection so the loops below run zero times when the form has no
            // reseller list box.
            resadminusers = new ListItemCollection();
            string[] ed = null;
            bool IsMailChecked = false;
            bool IsCheckedbox = false;
            orgadminusers = new ListItemCollection();

            // Form values and the selection check are read only when at least one list has
            // entries; otherwise subject, fromAddress and data keep their previous values.
            if (rList.totalCount > 0 || adminList.totalCount > 0)
            {
                subject = (string)ht["subject"];
                fromAddress = (string)ht["fromAddress"];
                data = (string)ht["data"];

                // The key exists only if the form built that list box; at non-ISP level there is
                // no reseller list.
                if (ht.Contains("resellerEmailUsers"))
                {
                    resadminusers = (ListItemCollection)ht["resellerEmailUsers"];
                }
                if (ht.Contains("EmailUsers"))
                {
                    orgadminusers = (ListItemCollection)ht["EmailUsers"];
                }

                for (int i = 0; i < resadminusers.Count; i++)
                {
                    if (resadminusers[i].Selected)
                        IsMailChecked = true;


                }

                for (int j = 0; j < orgadminusers.Count; j++)
                {
                    if (orgadminusers[j].Selected)
                        IsCheckedbox = true;
                }
                // This message reaches the user through SetErrorMessage in Form_Action_Handler.
                if (!IsMailChecked && !IsCheckedbox)
                    throw new Exception("Select atleast one email address");

            }
            if (resadminusers.Count > 0)
            {
                for (int n = 0; n < resadminusers.Count; n++)
                {
                    StringBuilder sb = new StringBuilder(resadminusers[n].Text);
                    string str = sb.ToString(0, sb.Length);
                    char[] key = new char[] { '[' };
                    ed = str.Split(key, 2);
                    if (resadminusers[n].Selected)
                    {
                        // Sends one message per selected recipient, each with the same subject and
                        // body. If Send throws, the method ends, recipients already mailed stay
                        // mailed, and the redirect is skipped.
                        LanmeFen.WVH.SendMail mail = new LanmeFen.WVH.SendMail(fromAddress, ed[0].ToString(), subject, data);
                        mail.Send();
                    }
                }
            }
 
            // Guarded by the key's presence; when the key is absent, orgadminusers is empty
            // anyway.
            if (ht.Contains("EmailUsers"))
            {
                for (int j = 0; j < orgadminusers.Count; j++)
                {
                    StringBuilder sb = new StringBuilder(orgadminusers[j].Text);
                    string str = sb.ToString(0, sb.Length);
                    char[] key = new char[] { '[' };
                    ed = str.Split(key, 2);
                    if (orgadminusers[j].Selected)
                    {
                        LanmeFen.WVH.SendMail mail = new LanmeFen.WVH.SendMail(fromAddress, ed[0].ToString(), subject, data);
                        mail.Send();


                    }
                }
            }
            // Redirects to a fresh request of the same page, which also clears the form after
            // sending.
            Context.Response.Redirect("massemail_notifn.aspx");    
        }




		#region Event Handlers
		/// <summary>
		/// Handles the action performed on the server
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Form_Action_Handler(object sender, CommandEventArgs e) 
		{
            // Both lists are fetched on every command, before dispatch, including "reset".
            LanmeFen.DataBase.SearchObject s = new LanmeFen.DataBase.SearchObject();
            rList = getreserllerlist(s);

            LanmeFen.DataBase.SearchObject ssearch = new LanmeFen.DataBase.SearchObject();
            adminList = getadminlist(ssearch);


			switch (e.CommandName) 
			{
				case "reset" : 
					// Passing false lets the current request continue instead of ending it at this
					// call.
					Response.Redirect("massemail_notifn.aspx", false);
					break;

				case "send" :
                        try
                        {
                            // Mail is sent only when all page validators pass.
                            if (Page.IsValid)
                            {
								mysendMail();
                            }
                        }
                        catch (Exception ex)
                        {
                            SetErrorMessage(ex.Message);
                        }
					break;
				
			}
		}

	
		#endregion

		#region Public Methods
		/// <summary>
		/// Render the form
		/// </summary>
		public override void RenderForm()
		{
			// Clears the AdminName entry in login-level data on every render of this page.
			Globals.LoginLevelData["AdminName"] = string.Empty;

			Html body = new Html();
            
			m_MassEmailTemplateForm = new MassEmailTemplateForm();
			// Button commands raised by the form are routed to Form_Action_Handler.
			m_MassEmailTemplateForm.Command += new CommandEventHandler(Form_Action_Handler);
			m_MassEmailTemplateForm.Mode = FormTableMode.EditShow;
			HelpId = "appliance_sending_mass_email";

			body += m_MassEmailTemplateForm;
			SetHtml(body);


		}
        #endregion
    }  
}
