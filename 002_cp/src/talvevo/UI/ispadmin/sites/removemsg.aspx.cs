/*
 * Asks a business admin to confirm deleting the current organization, then acts on the yes or no
 * button of removemsgForm. Yes starts an asynchronous delete of the site named in the login-level
 * data. It then sends the user to the async status page, with force_delete.aspx for that
 * organization as the return page. No goes back to overview.aspx.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.sites
{
	[SecRoleAccess(SecondaryLoginRole.BusinessAdmin)]
	public class removemsg : OrgBasePage
	{
		removemsgForm m_removemsgForm;
        /// <summary>
        /// The command names match those passed to AddButton in removemsgForm; any other command
        /// does nothing.
        /// </summary>
        private void Form_Action_Handler(object sender, CommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "no":
                    Response.Redirect("overview.aspx", false);
                    break;
                case "yes":
                    ConnectionManager.CurrentProvEngine();

                        try
                        {
							string opID = ProvEngine.AsyncDeleteSite(
								new OUKey((String)Globals.LoginLevelData["siteName"]),
								false
								);
							String returnUrlpage = String.Format("force_delete.aspx?siteName={0}",
								HtmlUtil.UrlEncode(OrgName));
							
							ISPAdminGlobals.RedirectToAsyncStatusPage(opID, "list.aspx",
								returnUrlpage);
                        }
                        catch (System.Threading.ThreadAbortException ex)
                        {
                            // A redirect that ends the request raises ThreadAbortException. It is
                            // rethrown here so the general handler below does not report it as a
                            // failed delete.
                            throw ex;
                        }
                        catch(Exception ex)
                        {
                            SDPException exSDP = ex as SDPException;
                            // When the services cannot be reached, the user goes straight to
                            // force_delete.aspx without a siteName parameter. Any other error is
                            // shown on the page.
                            if (exSDP != null && exSDP.ExcDetails.Type.EndsWith("CannotAccessServicesException"))
                            {
                                Context.Response.Redirect("force_delete.aspx", false);
                            }
                            else
                            {
                                SetErrorMessage(_("MSGID_730"), ex);
                            }
                        }
                    break;
            }
        }

		protected override void RenderCanvas()
		{
			Html html_out = new Html();
			m_removemsgForm = new removemsgForm();
			HelpId = "removing_organizations";

			m_removemsgForm.Command += new CommandEventHandler(this.Form_Action_Handler);
			html_out += m_removemsgForm;
			SetHtml(html_out);
		}
	}

	public class removemsgForm : FormTable
	{
		protected override void OnInit(System.EventArgs e)
		{
			Title = _("MSGID_576");
			Rows.Add(new SubtitleRow(_("MSGID_145")));

			AddButton("yes", _("MSGID_874"), true);
			AddButton("no", _("MSGID_395"), false);
		}
	}
}
