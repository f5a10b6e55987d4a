/*
 * Writes the edited text back over the file the File Manager session has open, through the remote
 * object, then sends the browser back to the page in the current folder with EDIT still chosen.
 * Success or failure reaches the reloaded page as status-bar messages in the query string.
 */
namespace Minonex.Services.FileManager
{
	using System;
	using Minonex.Remoting.FileManager;

	/// <summary>
	/// The other half of FileContentTextControl: Save writes the text box back over the file the
	/// page opened (the session's current file), then opens the page again in its folder.
	/// </summary>
	public partial class FileContentTextControl
	{
		private void SaveButton_Click(object sender, EventArgs e)
		{
			FMWeb page = (FMWeb) this.Page;
			string sid = (string) Session["FMWebSID"];
			try
			{
				// The file comes from the remote session, not the query string; an empty name
				// means nothing was opened, so nothing is written.
				string file = mRemoteObject.getSession(sid).FMCurrFile;
				if (file == null || file == "")
				{
					StatusBar_Message_Error = _("No file is open for editing");
				}
				else
				{
					mRemoteObject.WriteTextToFile(file, FileContent.Text, sid, FolderOperations.EDIT.ToString());
					StatusBar_Message_Succes = string.Format(_("File \"{0}\" saved"), System.IO.Path.GetFileName(file));
				}
			}
			catch (QuotaExceededException qee)
			{
				// The quota goes first in the message, then the amount used.
				StatusBar_Message_Error = string.Format(_("MSGID_WVH_1886FA0F"), qee.quotavalue.ToString(), qee.usedvalue.ToString());
			}
			catch (Exception ex)
			{
				StatusBar_Message_Error = ex.Message;
			}
			Redirect = true;
			OnFileEdited();
			// This runs after failures too, so every outcome reaches the page.
			Response.Redirect(page.pagename + "?SID=" + page.session
				+ "&target=" + Server.UrlEncode(GetCurrentDirectory())
				+ "&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
				+ "&FolderOperations=EDIT"
				+ "&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+ "&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
				+ "&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
				+ "&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes));
		}
	}
}
