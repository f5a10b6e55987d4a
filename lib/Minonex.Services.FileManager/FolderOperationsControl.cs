namespace Minonex.Services.FileManager
{
	using System;
	using System.Web;
	using Minonex.Remoting.FileManager;

	/// <summary>
	/// The other half of FolderOperationsControl: the folder operation's links (each opens the page
	/// again with its FolderOperations) and the showing of the one sub-control that operation names;
	/// for EDIT the text box gets the file the page opened (FullPath).
	/// </summary>
	public partial class FolderOperationsControl
	{
		private void HandlePageLoad()
		{
			string operation = Request.QueryString["FolderOperations"];
			UploadControl.Visible = operation == "UPLOAD";
			NewFileContent.Visible = operation == "NEWFILE";
			NewFolderControl.Visible = operation == "NEWFOLDER";
			DeleteFileFolderControl.Visible = operation == "DELETE";
			RenameFileFolderControl.Visible = operation == "RENAME";
			FileContents.Visible = operation == "EDIT";
			if (operation != "EDIT")
				return;
			string file = Request.QueryString["FullPath"];
			if (file == null || file == "")
			{
				FileContents.DisableButtons();
				FileContents.DisableTextBox();
				return;
			}
			try
			{
				FileContents.Text = ((FMWeb) Page).mRemoteObject.ReadTextFromFile(file, (string) Session["FMWebSID"]);
			}
			catch (Exception ex)
			{
				FileContents.DisableButtons();
				StatusBar_Message_Error = ex.Message;
			}
		}

		/// <summary>Opens the page again in the current folder with the folder operation given.</summary>
		private void ShowOperation(string operation)
		{
			FMWeb page = (FMWeb) Page;
			string target;
			try
			{
				target = page.mRemoteObject.getSession((string) Session["FMWebSID"]).FMCurrDir;
			}
			catch (Exception)
			{
				Response.Redirect("timeout.aspx");
				return;
			}
			Response.Redirect(page.pagename + "?SID=" + page.session
				+ "&target=" + Server.UrlEncode(target)
				+ "&FileManagerAction=FOLDEROP"
				+ "&FolderOperations=" + operation
				+ "&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+ "&StatusBar_Message_Error=&StatusBar_Message_Warning=&StatusBar_Message_Succes=");
		}

		private void Upload_Click(object sender, EventArgs e)
		{
			ShowOperation(FolderOperations.UPLOAD.ToString());
		}

		private void NewFile_Click(object sender, EventArgs e)
		{
			ShowOperation(FolderOperations.NEWFILE.ToString());
		}

		private void NewFolder_Click(object sender, EventArgs e)
		{
			ShowOperation(FolderOperations.NEWFOLDER.ToString());
		}

		private void Delete_Click(object sender, EventArgs e)
		{
			ShowOperation(FolderOperations.DELETE.ToString());
		}

		private void Rename_Click(object sender, EventArgs e)
		{
			ShowOperation(FolderOperations.RENAME.ToString());
		}

		private void Edit_Click(object sender, EventArgs e)
		{
			ShowOperation(FolderOperations.EDIT.ToString());
		}
	}
}
