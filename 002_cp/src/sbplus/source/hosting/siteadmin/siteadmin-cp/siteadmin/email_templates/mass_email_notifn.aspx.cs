/*
 * Sends one email to each user the admin selects from the list in mass_email_notifnForm, using the
 * sender, subject and body entered in that form. Form_Action_Handler reloads the user list on
 * every command. mysendMail then checks that at least one address is selected, sends the mails,
 * and redirects back to the page. A failure, including an empty selection, is shown through
 * SetErrorMessage.
 */
#region Using directives

using System;
using System.Text;
using System.Web;
using System.Web.UI;
using LanmeFen.UI;
using System.Collections;
using System.Web.UI.WebControls;
using Minonex.CP;
using Minonex.CP.Lib;
using LanmeFen.WVH;
using Minonex.WVH;
using LanmeFen.DataBase;
using Minonex.CP.UsageHistory;
#endregion

namespace Minonex.CP.siteadmin.email_templates
{
	#region class mass_email_notifn
	/// <summary>
	/// 
	/// </summary>
	public class mass_email_notifn:SiteAdminPage
	{
        private mass_email_notifnForm mu_MassEmailTemplateForm;
        private UserInfoList userList;
        private ListItemCollection orgadminusers=null;
        private string subject,fromAddress, data;
        public UserInfoList getadminlist(SearchObject s)
        {
            IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
            // An empty SearchObject is passed, and the result is also stored in userList, which
            // mysendMail reads.
            userList = conn.GetUserInfoList(s, false); 
            return userList;
        }

        public void mysendMail() 
		{
            Hashtable preparedata = (Hashtable)mu_MassEmailTemplateForm.GetFormProperties();
            string[] fulluserName = null;
            bool mass_flag = false;
            orgadminusers = new ListItemCollection();
            if (userList.totalcount > 0 )
			{
                subject = (string)preparedata["subject"];
				fromAddress = (string)preparedata["fromAddress"];
				data = (string)preparedata["data"];
                if (preparedata.Contains("EmailUsers"))
				{
                    orgadminusers = (ListItemCollection)preparedata["EmailUsers"];
				}
                // When users exist, the send is refused unless at least one list item is selected;
                // Form_Action_Handler shows the exception text.
                for (int i = 0; i < orgadminusers.Count; i++)
				{
					if (orgadminusers[i].Selected)
					{
                        mass_flag = true;
					}
				}
                if (!mass_flag)
				{
                    throw new Exception("Select atleast one email address");
                }
            }
            if (preparedata.Contains("EmailUsers"))
			{
                for (int i = 0; i < orgadminusers.Count; i++)
                {					
                    StringBuilder sb = new StringBuilder(orgadminusers[i].Text);
					string strChn = sb.ToString(0,sb.Length);					
                    fulluserName = strChn.Split(new Char[]{'['},2);
                    if (orgadminusers[i].Selected)
                    {
                        SendMail mail = new SendMail(fromAddress, fulluserName[0].ToString(), subject, data);
                        mail.Send();
                    }
                }
            }
            Context.Response.Redirect("mass_email_notifn.aspx");
        }

  
		private void Form_Action_Handler(object sender, CommandEventArgs e) { 
            SearchObject search = new SearchObject();
            // Loaded before the switch so the count check in mysendMail sees the current users.
            userList = getadminlist(search);
			
			switch(e.CommandName) {
				case "reset":
                    Response.Redirect("mass_email_notifn.aspx", false);
					break;
				case "send":
					try {
						if(Page.IsValid) {
                            mysendMail(); 
						}
					}catch (Exception exc) {
						SetErrorMessage(exc.Message);
					}					
				break;
			}
		}
		
		public override void RenderForm() {

            Globals.LoginLevelData["AdminName"] = "";
            
            Html myHtml = new Html();
            mu_MassEmailTemplateForm = new mass_email_notifnForm();
            mu_MassEmailTemplateForm.Command +=
                new CommandEventHandler(Form_Action_Handler);
            mu_MassEmailTemplateForm.Mode = LanmeFen.UI.FormTable.FormTableMode.RunTimeSetup;
            HelpId = "appliance_sending_mass_email";
            myHtml += mu_MassEmailTemplateForm;            
				
			SetHtml(myHtml);
		}
	}
	#endregion
}
