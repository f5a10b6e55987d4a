#region Using directives
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP;
using Minonex.CP.Lib.UI;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using System.Text;
#endregion

namespace Minonex.CP.siteadmin.email_templates 
{
	#region class mass_email_notifnForm
	/// <summary>
	/// </summary>
    public class mass_email_notifnForm: FormTable
	{	

		#region private members
        ListItemCollection orgadminName;
		#endregion

		#region  protected void OnInit(EventArgs e)
		protected override void OnInit(System.EventArgs e) {           
            // * IMPORTANT: Please make all changes keeping in mind the I18N Implications. DO NOT HARDCODE STRINGS.
            // * "Email Users" label.
            Title = _("MSGID_109B7CD0");

            ResellerDataList resellerlist = new ResellerDataList();
            SearchObject s = new SearchObject();
            IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
            UserInfoList userList = conn.GetUserInfoList(s,false);   			

            if ( userList.totalcount > 0)
			{
                orgadminName = new ListItemCollection();     
                for (int i = 0; i < userList.totalcount; i++)
                {
                    if (userList.users[i].User.Email.ToString() != "")
                    {
                        StringBuilder sb = new StringBuilder(userList.users[i].User.Email);
                        sb.Append("[");
                        sb.Append(userList.users[i].User.FullName);
                        sb.Append("]");
                        orgadminName.Add(sb.ToString());
                    }
                }
			}
            
            if (orgadminName != null && orgadminName.Count > 0)
			{      
                this.Rows.Add(new SubtitleRow(_("MSGID_3B8AF4E2")));
                ListboxRow emailusers = new ListboxRow("EmailUsers", "Email Users");
                
                for (int i = 0; i < orgadminName.Count; i++)
				{  				                               
                    emailusers.AddItem(i.ToString(),orgadminName[i].Text);                    
                }                
				this.Rows.Add(emailusers);
            }
            else
			{
                this.Rows.Add(new SubtitleRow(_("MSGID_3024A844")));               
            }
            this.Rows.Add(new SubtitleRow(" "));
            
			if(userList.totalcount > 0)
			{
				// * IMPORTANT: Please make all changes keeping in mind the I18N Implications. DO NOT HARDCODE STRINGS.
				// * Email label.
				EmailRow fromAddress = new EmailRow("fromAddress", "From Address", FormTableFlags.RequiredField);
				fromAddress.InputWidth = Unit.Point(150);
				this.Rows.Add( fromAddress );
        		
				// * IMPORTANT: Please make all changes keeping in mind the I18N Implications. DO NOT HARDCODE STRINGS.
				// * "Subject" label.
				TextBoxRow subject = new TextBoxRow("subject", "Subject", FormTableFlags.RequiredField);
				subject.InputWidth = Unit.Point(150);
				this.Rows.Add( subject );
				
				// * IMPORTANT: Please make all changes keeping in mind the I18N Implications. DO NOT HARDCODE STRINGS.
				// * "Data" label.
				TextAreaRow data = new TextAreaRow("data", _("MSGID_510"));
				data.Rows = 12;
				data.TextWidth = 80;
				this.Rows.Add(data);
			}        
		}
		#endregion

		protected override void RenderButtons(Table table) {
			// get text box in order to find out, whether it is a read write or read only form
			Control c = this.FindControl("subject");
			string SendID = _("MSGID_28D25EE0"); // * IMPORTANT: Please keep the translations of Send button, flip list buttons and file browser buttons consistent.
			string ResetID = _("MSGID_39992A27"); // * IMPORTANT: Please keep the translations of Reset button, flip list buttons and file browser buttons consistent.
			if (c != null) {
				AddButton("send", SendID,true);
				AddButton("reset", ResetID,false);
			}
			base.RenderButtons (table);
		}
	}
	#endregion
}
