/*
 * Offers a forced removal of a user whose earlier removal could not reach all of its services.
 * RenderCanvas shows an error table naming the user with Delete and Cancel buttons, or sends the
 * browser back to the list when the user has no name. Delete calls ProvEngine.DeleteUser with the
 * user's ID and true and returns to the list, showing any failure as a page error; Cancel returns
 * to the list without deleting anything.
 */
namespace Minonex.CP.siteadmin.users
{
    using System;
    using System.Web.UI.WebControls;
    using LanmeFen.UI;

    public class force_delete : UserPage
    {
        protected override void RenderCanvas()
        {
            string username = UserInfo.User.UserName;
            // A null or empty user name leaves nothing to delete, so no page is built; the
            // redirect passes false, so the request is not ended at once.
            if (username != null && username != "")
            {
                Html canvas = new Html();
                canvas += CreateMessage(username);
                canvas += "<br>";
                canvas += "<Center>";


                // Both buttons are plain controls placed straight on the canvas, each 50 pixels
                // wide, with their Command events wired to the handlers below.
                Button cmdok = new Button();
                cmdok.Text = "Delete";
                cmdok.Command += new CommandEventHandler(OK_Button_Command);
                cmdok.Width = Unit.Pixel(50);
                canvas += cmdok;
                canvas += "&nbsp;&nbsp;&nbsp;&nbsp;";
                Button cmdcan = new Button();
                cmdcan.Text = "Cancel";
                cmdcan.Command += new CommandEventHandler(Cancel_Button_Command);
                cmdcan.Width = Unit.Pixel(50);
                canvas += cmdcan;
                canvas += "</Center>";
                SetHtml(canvas);
            }
            else 
            {
                Response.Redirect("list.aspx", false);
            }
        }

        private LanmeFen.UI.HtmlStringTable CreateMessage(string username)
        {
            // The user name appears twice in bold, and the whole text becomes a single table row.
            string errorMessage = "Unable to remove user <b>'"+username+"'</b>" +
            				" as some of its services were not accessible. <br><br>" +
            				" Click <b>Delete</b> if you still want to remove user <b>'" + username +
            				"'</b>. Inaccessible services will have to be removed separately." +
            				"<br><br> Click <b>Cancel</b> if you don't want to proceed with the removal.";
            
            LanmeFen.UI.HtmlStringTable table = new LanmeFen.UI.HtmlStringTable();
            // The full attribute text is stored, so the row cells carry the error class.
            table.body_cell_class =  "class=error";
            table.Title = _("MSGID_737");
            table.AddRow(errorMessage);
            return table;
        }

        private TableCell RenderOKButtonCell()
        {
            TableCell cell = new TableCell();
            cell.HorizontalAlign = HorizontalAlign.Center;
            Button cmdall = new Button();
            cmdall.Text = "Delete";
            cell.Controls.Add(cmdall);
            cmdall.Command += new CommandEventHandler(OK_Button_Command);
            cmdall.Width = Unit.Pixel(50);
            return cell;
        }

        private TableCell RenderCancelButtonCell()
        {
            TableCell cell = new TableCell();
            cell.HorizontalAlign = HorizontalAlign.Center;
            Button cmdadd = new Button();
            cmdadd.Text = "Cancel";
            cell.Controls.Add(cmdadd);
            cmdadd.Command += new CommandEventHandler(Cancel_Button_Command);
            cmdadd.Width = Unit.Pixel(50);
            return cell;
        }

        private void OK_Button_Command(object sender, CommandEventArgs e)
        {
            try
            {
                // On success the browser goes to the list without ending the request; if the
                // deletion throws, the page stays and shows MSGID_919 with the exception.
                ProvEngine.DeleteUser(UserInfo.User.UserID, true);
                Context.Response.Redirect("list.aspx", false);
            }
            catch (Exception ex)
            {
                SetErrorMessage(_("MSGID_919"), ex);
            }
        }

        private void Cancel_Button_Command(object sender, CommandEventArgs e)
        {
            Response.Redirect("list.aspx");
        }
    }
}
