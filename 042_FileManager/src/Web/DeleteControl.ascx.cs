/*
 * Deletes the files and folders listed in a comma-separated "filelist" request value through the
 * remote file manager, as a user control hosted on an FMWeb page. On first load it fills its
 * heading, checkbox and button captions from localized strings. On a click, Delete_Click joins
 * each entry to the session's file system root, deletes it remotely and sorts the entry into a
 * success or failure list, then builds one status message from those lists. It then raises
 * FileOrFolderDeleted, refreshes the host page's session and redirects back to that page with the
 * messages in the query string. The host page must be an FMWeb and the session must hold
 * "FMWebSID", or the casts and session lookups fail.
 */
#region Using directives

using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using Minonex.Remoting.FileManager;

#endregion

namespace Minonex.Services.FileManager
{
    #region DirectoryReadingException

    /// <summary>
    /// Exception type with no message or data of its own.
    /// </summary>
    public class DirectoryReadingException : Exception
    {
        public DirectoryReadingException() { }
    }

    #endregion

    /// <summary>
    ///	The DeleteControl Web Forms User Control
    /// </summary>
    public class DeleteControl : System.Web.UI.UserControl
    {

        #region Controls

        protected System.Web.UI.WebControls.CheckBox ForceDelete;
        protected System.Web.UI.WebControls.Label Heading;
        protected System.Web.UI.WebControls.Button Delete;

        #endregion

        #region Delegates and Events

        /// <summary>
        /// Raised from Delete_Click after the deletion loop and before the redirect, whether or not
        /// the deletions succeeded.
        /// </summary>
        public event FileOrFolderDeletedEventHandler FileOrFolderDeleted;

        #endregion

        #region Protected Members

        /// <summary>
        /// At most one kind of status message is meant to be non-null after a click; all three are
        /// URL-encoded into the redirect, and a null one goes out as an empty value.
        /// </summary>
        protected string StatusBar_Message_Error = null;
        protected string StatusBar_Message_Warning = null;
        protected string StatusBar_Message_Succes = null;
        protected bool Redirect = false;
        /// <summary>
        /// Set when one of the listed entries resolves to the path in the FullPath query value, so
        /// the redirect can clear FullPath instead of pointing at a removed item.
        /// </summary>
        protected bool FileinList = false;

        #endregion

        #region EventHandler

        private void Page_Load(object sender, System.EventArgs e)
        {
            InitL18NStrings();

            // Put user code to initialize the page here
            if(this.IsPostBack == false) {
                // Captions are set only on the first request; on postbacks the controls keep them
                // from view state.
                Heading.Text = _("MSGID_WVH_34B146B3");
                ForceDelete.Text = _("MSGID_WVH_2A67F62A");
                Delete.Text = _("MSGID_WVH_3B8B6C17");
                // The client-side onclick script text is itself a localized string.
                Delete.Attributes.Add("onclick", _("MSGID_WVH_2B8DCB3A"));
            }
        }

        #endregion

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
            this.Delete.Click += new System.EventHandler(this.Delete_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        #region Event Handlers

        private void Delete_Click(object sender, System.EventArgs e)
        {
            FMSessionStruct SID = new FMSessionStruct();

            try {
                // Entries are URL-encoded names relative to the session's file system root.
                string pathlist = Request["filelist"];
                char[] arysplit = { ',' };
                string[] arrlist = null;
                if(pathlist == null) {
                    StatusBar_Message_Warning =  _("MSGID_WVH_203FB57E");
                    Redirect = true;
                }
                else {
                    arrlist = pathlist.Split(arysplit);
                    FileManagerRemoteInterface remObj = FMWeb.GetRemoteInterface();
                    try {
                        // A failed session lookup sends the user to the timeout page instead of
                        // continuing.
                        SID = remObj.getSession((string)Session["FMWebSID"]);
                    }
                    catch (Exception) {
                        Response.Redirect("timeout.aspx");
                    }
                    string sessionID = (string)Session["FMWebSID"];
                    if(arrlist == null || arrlist.Length == 0) {
                        StatusBar_Message_Error =  _("MSGID_WVH_D967D64");
                        Redirect = true;
                    }
                    else {
                        StatusBar_Message_Error = null;
                        StatusBar_Message_Warning = null;
                        StatusBar_Message_Succes = null;
                        Redirect = false;
                        ArrayList DeleteSuccess = new ArrayList();
                        ArrayList DeleteFail = new ArrayList();

                        for(int i = 0; i < arrlist.Length; ++i) {
                            // For example, "a%20b.txt" decodes to "a b.txt" and is then appended
                            // to the root by plain concatenation, with no separator added.
                            string tempdecode = Server.UrlDecode(arrlist[i]).Trim();
                            arrlist[i] = SID.FileSystemRoot + tempdecode;
                            Path.GetFullPath(arrlist[i]);
                            try {
                                // The match is checked before the deletion is attempted, so
                                // FileinList is set even if that entry then fails to delete.
                                if (Request.QueryString["FullPath"] == Path.GetFullPath(arrlist[i]))
                                    FileinList = true;
                                remObj.DeleteFileFolder(arrlist[i],ForceDelete.Checked, sessionID);
                                DeleteSuccess.Add(tempdecode);
                            }
                            catch(NonEmptyFolderException) {
                                // Non-empty folders are tagged so the failure list tells them
                                // apart from other errors.
                                DeleteFail.Add(tempdecode + "[Non empty]");
                            }
                            catch (Exception) {
                                DeleteFail.Add(tempdecode);
                            }
                        }

                        //show some success/error message
                        if(DeleteFail.Count > 0) {
                            // All entries failing gives an error, a mix gives a warning, and no
                            // failures gives a success message.
                            if(DeleteSuccess.Count == 0) {
                                StatusBar_Message_Error = _("MSGID_WVH_3645785C");
                                Redirect = true;
                            }
                            else {
                                StatusBar_Message_Warning = _("MSGID_WVH_3224E27C");
                                for(int i = 0; i < DeleteSuccess.Count; i++) {
                                    // The format string is applied repeatedly to append one name
                                    // at a time; with successes "a" and failure "b", the warning
                                    // grows as header, a, second header, b.
                                    StatusBar_Message_Warning = string.Format(_("MSGID_696"),StatusBar_Message_Warning, DeleteSuccess[i]);
                                }
                                StatusBar_Message_Warning = string.Format(_("MSGID_WVH_22E80A44"),StatusBar_Message_Warning);
                                for(int j = 0; j < DeleteFail.Count; j++) {
                                    StatusBar_Message_Warning = string.Format(_("MSGID_696"),StatusBar_Message_Warning, DeleteFail[j]);
                                }
                                Redirect = true;
                            }
                        }
                        else {
                            StatusBar_Message_Succes = _("MSGID_WVH_3AE95F42");
                            Redirect = true;
                        }
                    }
                }
            }
            catch(Exception)
            {
                // Covers errors outside the per-entry catches, such as the remote interface not
                // being obtained.
                StatusBar_Message_Error = _("MSGID_WVH_241552AD");
                Redirect = true;
            }
            // Clearing the checkbox stops the next delete from inheriting forced deletion.
            ForceDelete.Checked = false;
            OnFileOrFolderDeleted();
            try
            {
                ((FMWeb)this.Page).SID = ((FMWeb)this.Page).mRemoteObject.getSession((string)Session["FMWebSID"]);
            }
            catch (Exception)
            {
                Response.Redirect("timeout.aspx");
            }
            // The directory to return to is read from the freshly fetched session, not from the
            // request.
            string target = ((FMWeb)this.Page).SID.FMCurrDir;
            if (FileinList) {
                // FullPath is sent empty here because the item it named was among the entries
                // processed.
                Response.Redirect( ((FMWeb)this.Page).pagename + "?SID=" + ((FMWeb)this.Page).session
                    + "&target=" + Server.UrlEncode(target)
                    + "&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
                    + "&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
                    + "&FullPath="
                    + "&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
                    + "&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
                    + "&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes));
            }
            else {

                Response.Redirect( ((FMWeb)this.Page).pagename + "?SID=" + ((FMWeb)this.Page).session
                    + "&target=" + Server.UrlEncode(target)
                    + "&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
                    + "&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
                    + "&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
                    + "&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
                    + "&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
                    + "&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes));
            }
        }

        #endregion

        #region Onfire events

        /******************************************************************************/
        protected virtual void OnFileOrFolderDeleted()
        {
            // No handler attached means nothing to notify.
            if(FileOrFolderDeleted != null)
                FileOrFolderDeleted();
        }

        #endregion

        #region L18N
        /// <summary>
        /// Looks up the localized text for a message id.
        /// </summary>
        public static string _(string str)
        {
            return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
        }

        public void InitL18NStrings()
        {

        }

        #endregion

    }
}
