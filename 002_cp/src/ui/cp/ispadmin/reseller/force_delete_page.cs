/*
 * Asks for confirmation before force-deleting a reseller whose sub-organization services could not
 * all be reached, as the message it shows explains. RenderCanvas shows that message with Delete
 * and Cancel buttons, or returns to list.aspx when no reseller name is available. Delete starts an
 * asynchronous deletion of the reseller, keyed by its name, and passes the returned job ID and
 * list.aspx to the async status page redirect. Cancel returns to ReturnUrl.
 */
using System;
using Minonex.Common;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;

using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.AdminUI;
using Minonex.WVH;
using Minonex.WVH.PVEBase;
using System.Web.UI.WebControls;
using System.Threading;
using Microsoft.Web.UI.WebControls;

namespace Minonex.CP.ispadmin.reseller
{
    [SecRoleAccess(SecondaryLoginRole.ResellerAdmin)]
    public class force_delete_page : ResellerBasePage
    {
        protected override void RenderCanvas() 
        {
            string sitename = ResellerName;
            // A null or empty name means there is nothing to confirm, so the page goes straight to
            // the list.
            if ((sitename != null) && (sitename != "")) {
                Html h = new Html();
                h += this.CreateMessage(sitename);

                // The buttons are appended directly into the page markup, centered by the
                // surrounding raw tags, rather than placed in table cells.
                h += "<br>";
                h += "<Center>";
                Button okButton = new Button();
                okButton.Text = "Delete";
                okButton.Command += new CommandEventHandler(this.OK_Button_Command);
                okButton.Width = Unit.Pixel(50);
                h += okButton;

                h += "&nbsp;&nbsp;&nbsp;&nbsp;";

                Button cancelButton = new Button();
                cancelButton.Text = "Cancel";
                cancelButton.Command += new CommandEventHandler(this.Cancel_Button_Command);
                cancelButton.Width = Unit.Pixel(50);
                h += cancelButton;
                h += "</Center>";
                this.SetHtml(h);
            } else {
                Response.Redirect("list.aspx", false);
            }
        }


        private LanmeFen.UI.HtmlStringTable CreateMessage(string sitename) 
        {
            // The name is HTML-encoded because it is inserted into the message markup twice.
            string encodedName = System.Web.HttpUtility.HtmlEncode(sitename);
            string errorString = 
                "Unable to remove reseller <b>'" + encodedName + 
                "'</b> as the services for some of its sub-organizations were not accessible. <br>" + 
                "<br>" +
                " Click <b>Delete</b> if you still want to remove reseller <b>'" + encodedName + "'</b>. Those services will have to be removed separately."+
                "<br>" + 
                "<br>" + 
                " Click <b>Cancel</b> if you don't want to proceed with the removal.";
            
            LanmeFen.UI.HtmlStringTable mtable;
            mtable = new LanmeFen.UI.HtmlStringTable ();
            mtable.body_cell_class = "class=error";
            mtable.Title = _("MSGID_737");
            mtable.AddRow (errorString);
            return mtable;
        }

        private TableCell RenderOKButtonCell()
        {
            TableCell okButtonCell = new TableCell();
            okButtonCell.HorizontalAlign = HorizontalAlign.Center;

            Button okButton = new Button();
            okButton.Text = "Delete";
            okButtonCell.Controls.Add(okButton);
            okButton.Command += new CommandEventHandler(this.OK_Button_Command);
            okButton.Width = Unit.Pixel(50);
            return okButtonCell;
        }

        private TableCell RenderCancelButtonCell()
        {
            TableCell cancelButtonCell = new TableCell();
            cancelButtonCell.HorizontalAlign = HorizontalAlign.Center;

            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButtonCell.Controls.Add(cancelButton);
            cancelButton.Command += new CommandEventHandler(this.Cancel_Button_Command);
            cancelButton.Width = Unit.Pixel(50);
            return cancelButtonCell;
        }

        private void OK_Button_Command(Object sender, CommandEventArgs e)
        {
            try {
                // The job ID identifies the asynchronous delete for the status page; the deletion
                // itself is not awaited here.
                string jobId = ProvEngine.AsyncDeleteReseller( new OUKey(ResellerName), true );
                ISPAdminGlobals.RedirectToAsyncStatusPage (jobId, "list.aspx");                                                            

            } catch (System.Threading.ThreadAbortException thrde) {
                throw thrde;
            } catch (System.Exception ex) {
                // Any other error keeps the user on this page with the message.
                SetErrorMessage(_("MSGID_849"), ex);
            }
        }

        private void Cancel_Button_Command(Object sender, CommandEventArgs e)
        {
            // Without a false second argument, this redirect ends the response at once.
            Response.Redirect(ReturnUrl.ToString());
        }
    }
}
