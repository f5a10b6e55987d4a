/*
 * Builds the mass-email form. It queries the provisioning engine for resellers (only at ISP level)
 * and for sites, and shows each one as a list-box entry whose text is "contactEmail[name]" and
 * whose value is its position index. The sending page recovers the address from that text by
 * splitting it at the first '['. When either list has entries, the form adds sender, subject and
 * body inputs. RenderButtons adds Send and Reset only when the subject input exists, so with no
 * recipients the form has no way to submit.
 */
namespace Minonex.CP.ispadmin.appliance
{
    using System;
    using System.Text;
    using System.Web.UI.WebControls;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;


    using Minonex.CP.Lib;
    using LanmeFen;
    using LanmeFen.DataBase;
    using LanmeFen.UI;
    using LanmeFen.UI.FormTable;
    using Minonex.WVH;


    /// <summary>
    /// Form to enter email address and domain data
    /// </summary>
    public class MassEmailTemplateForm : FormTable
    {
        #region Private Members
        /// <summary>
        /// Filled only at ISP level when at least one reseller exists; otherwise it stays null.
        /// </summary>
        private ListItemCollection resellersName;
        private ListItemCollection orgadminName;
        #endregion

        #region Event Handlers
        /// <summary>
        /// Overridden to initialize cotrols
        /// </summary>
        /// <param name="e">event arguments</param>
        protected override void OnInit(System.EventArgs e)
        {              

            Title = _("MSGID_109B7CD0");
  
            // Assigned up front so the variable is set for the combined count check near the end,
            // even when the ISP branch below does not run.
            ResellerDataList reseller_Detaillist = new ResellerDataList();
            IProvEngineConn provEngineConnection = ConnectionManager.CurrentProvEngine();

            SearchObject reseller_search = new SearchObject();
            // Resellers are queried only at ISP level; site administrators are queried at every
            // level.
            if (Globals.IsISP)
            {
                reseller_Detaillist = provEngineConnection.GetResellerDataList(reseller_search);
            }
            SearchObject org_search = new SearchObject();

            SiteInfoList org_Detaillist = provEngineConnection.GetSiteInfoList(org_search, false);


            if (Globals.IsISP)
            {
                if (reseller_Detaillist.totalCount > 0)
                {



                    SubtitleRow subList = new SubtitleRow(_("MSGID_314292C5"));
                    Rows.Add(subList);

                    resellersName = new ListItemCollection();

                    // Runs to totalCount and indexes the resellers array with it, so the array
                    // must hold at least that many entries.
                    for (int i = 0; i < reseller_Detaillist.totalCount; i++)
                    {

                        StringBuilder sb = new StringBuilder(reseller_Detaillist.resellers[i].ContactEmail);
                        sb.Append("[");
                        sb.Append(reseller_Detaillist.resellers[i].Name);
                        sb.Append("]");
                        resellersName.Add(sb.ToString());
                        
                    }
                    
                    // The row ID "resellerEmailUsers" is the key the sending page looks up in the
                    // form properties. The item values are the index strings "0", "1", and so on.
                    ListboxRow chkResell = new ListboxRow("resellerEmailUsers", "Email Users");
                    for (int i = 0; i < resellersName.Count; ++i)
                    {
                        chkResell.AddItem(i.ToString(), resellersName[i].Text);
                    }
                    Rows.Add(chkResell);


                }
                else
                {
                    // Shown in place of the list box when the reseller query returns no entries.
                    SubtitleRow subUsers = new SubtitleRow(_("MSGID_8A79DCC"));
                    Rows.Add(subUsers);
                }
            }

            if (org_Detaillist.totalCount > 0)
            {

                SubtitleRow subList = new SubtitleRow(_("MSGID_270F9C48"));
                Rows.Add(subList);

                // The row ID "EmailUsers" is the key the sending page reads for selected site
                // administrators.
                ListboxRow rblOrgUsers = new ListboxRow("EmailUsers", "Email Users");
                orgadminName = new ListItemCollection();
               
                for (int i = 0; i < org_Detaillist.totalCount; i++)
                {

                   
                    StringBuilder sb = new StringBuilder(org_Detaillist.sites[i].Site.ContactEmail);
                    sb.Append("[");
                    sb.Append(org_Detaillist.sites[i].Site.Name);
                    sb.Append("]");
                    orgadminName.Add(sb.ToString());
                     
                }

              
                for (int i = 0; i < orgadminName.Count; ++i)
                {
                    rblOrgUsers.AddItem(i.ToString(), orgadminName[i].Text);
                }

                Rows.Add(rblOrgUsers);
            }
            else
            {
                SubtitleRow subUsers = new SubtitleRow(_("MSGID_9EEF9EE"));
                Rows.Add(subUsers);
            }
              
              
            // An empty subtitle row that separates the recipient lists from the message inputs.
            Rows.Add(new SubtitleRow(""));

              // The sender, subject and body rows exist only when at least one recipient list was
              // built. The reseller count can be non-zero only at ISP level.
              if (reseller_Detaillist.totalCount > 0 || org_Detaillist.totalCount > 0)
              {
                  EmailRow emailID = new EmailRow("fromAddress", _("MSGID_3801B606"), FormTableFlags.UI_INPUT);
                  emailID.InputWidth = Unit.Point(150);
                  Rows.Add(emailID);

                  TextBoxRow subject = new TextBoxRow("subject", _("MSGID_4B25662"), FormTableFlags.UI_INPUT);
                  subject.InputWidth = Unit.Point(150);
                  Rows.Add(subject);

                  TextAreaRow email = new TextAreaRow("data", _("MSGID_510"));
                  // Sizes the body input to 12 rows with a text width of 80.
                  email.Rows = 12;

                  email.TextWidth = 80;
                  Rows.Add(email);
              }
        }

        /// <summary>
        /// Overriden to Add buttons
        /// </summary>
        /// <param name="table">table</param>
        protected override void RenderButtons(Table table)
        {

            // The subject row serves as the marker that the message inputs were built in OnInit.
            Control ctrl = FindControl("subject");
            if (ctrl != null)
            {
                AddButton("send", _("MSGID_28D25EE0"), true);
                AddButton("reset", _("MSGID_39992A27"), false);
            }
            
            // Called after AddButton, so any added buttons are included when the base class
            // renders.
            base.RenderButtons(table);

        }



        #endregion       
         
    }
}
