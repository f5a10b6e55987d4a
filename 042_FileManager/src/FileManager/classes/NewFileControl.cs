/*
 * An ASP.NET user control that writes a new text file through the remote file manager object and
 * then sends the browser back to the folder view. The constructor fetches the remote interface and
 * the size limit. Save_Click trims the name, runs CreateFile, raises NewFileAdded, checks the
 * session and redirects. CreateFile checks name length, content size, location and name clashes
 * before asking the remote object to write, and records each outcome in one of the three status
 * message fields. Those fields carry the result of the request into the query string of the
 * redirect.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.Remoting;
using Minonex.Remoting.FileManager;
using System.DirectoryServices;
using System.IO;
using System.Net.Sockets;
using System.Text;

///////////////////////////////////////////////////////////////////////////
//	Description
//		Interface cretted to notify when a new file has been added. 
//
///////////////////////////////////////////////////////////////////////////
namespace Minonex.Services.FileManager
{
	/// <summary>
	///this Class creates a new file to the user	
	///1.	The user gets back to the Folder view page 
	///
	/// </summary>
	public partial class NewFileControl : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.TextBox FileContent;
		protected System.Web.UI.WebControls.Button Save;

		private FileManagerRemoteInterface mRemoteObject;

		protected System.Web.UI.WebControls.Label FileName1;

		protected System.Web.UI.WebControls.TextBox FileNameT;

		/// <summary>
		/// Compared with the character count of the content, not its byte size; if the constructor
		/// fails it stays 0, so only empty content passes.
		/// </summary>
		private int MaxFileSize;
		////////////////////////////////////////////////////
		// Declaration of event NewFileAdded
		/////////////////////////////// ///////////////////

		/// <summary>
		/// Event added to notify if a new file is added. 
		/// </summary>
		public event NewFileAddedEventHandler NewFileAdded;


		/// <summary>
		/// Looks up the localized text for a key; every caption and status message in the control
		/// goes through it.
		/// </summary>
		public static string _(String str)
		{

			return (LanmeFen.UI.I18N.GlobalStrings.GetString(str));

		}

		protected String StatusBar_Message_Error = null;
		protected String StatusBar_Message_Warning = null;
		protected String StatusBar_Message_Succes = null;


		protected bool Redirect=false;

		/// <summary>
		/// A failure here is not thrown: it leaves an error message for the status bar, and
		/// mRemoteObject stays null if GetRemoteInterface itself threw.
		/// </summary>
		public NewFileControl()
		{
			try
			{
				mRemoteObject = FMWeb.GetRemoteInterface();
				MaxFileSize = mRemoteObject.GetMaximumAllowedSize();
			}
			catch (Exception )
			{
				StatusBar_Message_Error= _("MSGID_WVH_2AB3DD48");				
			}

		}

		/// <summary>
		/// Handlers are wired before base.OnInit so that the Load handler is attached before the
		/// Load event fires.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Save.Click += new System.EventHandler(this.Save_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		
		private void Save_Click(object sender, System.EventArgs e)
		{
			if(FileNameT.Text!=null && FileNameT.Text!="")
			{
				FileNameT.Text = FileNameT.Text.Trim();
				CreateFile();
			}
			else
			{			
				StatusBar_Message_Warning= _("MSGID_WVH_2CC81D7F");
				Redirect=true;
			}

			// Raised after every click, whether the file was created, rejected or failed.
			OnNewFileAdded();
			try
			{
				// Only confirms that the session still exists; if it does not, the user is sent to
				// the timeout page instead of the folder view.
				mRemoteObject.getSession((string)Session["FMWebSID"]);
			}
			catch(Exception )
			{
				Response.Redirect("timeout.aspx");
			}
			string currDir =((FMWeb)this.Page).SID.FMCurrDir;	
			// Keeps FileManagerAction, FolderOperations and FullPath from the current query string
			// and adds the three status messages, so the folder page can show the result.
			Response.Redirect(((FMWeb)this.Page).pagename+"?SID="+((FMWeb)this.Page).session+"&target="+Server.UrlEncode(currDir)+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="+Server.UrlEncode(Request.QueryString["FullPath"])+"&StatusBar_Message_Error="+Server.UrlEncode(StatusBar_Message_Error)+"&StatusBar_Message_Warning="+Server.UrlEncode(StatusBar_Message_Warning)+"&StatusBar_Message_Succes="+Server.UrlEncode(StatusBar_Message_Succes)+"");
		}


		/// <summary>
		/// Create a new file & populate it with the supplied content
		/// </summary>
		private void CreateFile()
		{
			FMSessionStruct sessionContext = new FMSessionStruct();
			// The limit applies to the trimmed name; e.g. a 300-character name is rejected and
			// both boxes are cleared.
			if(FileNameT.Text.Length>256)
			{
				StatusBar_Message_Error= _("MSGID_WVH_6CA5047");				
				Redirect=true;
				FileContent.Text="";
				FileNameT.Text="";
				return;
			}
			
			if (FileContent.Text.Length <= MaxFileSize)
			{
				try
		 		{
					try
					{
						sessionContext=mRemoteObject.getSession((string)Session["FMWebSID"]);
					}
					catch(Exception )
					{
						Response.Redirect("timeout.aspx");
					}
					// FMCurrDir is joined to the name with no separator, so it must end in one;
					// e.g. root "D:\data", dir "docs\", name "a.txt" gives "D:\data\docs\a.txt".
					string fullPath =sessionContext.FileSystemRoot+"\\"+((FMWeb)this.Page).SID.FMCurrDir + FileNameT.Text;
					// Any nonzero result means the path is rejected for this session and nothing
					// is written.
					if (mRemoteObject.IsWithinFileSystem(fullPath,(string)Session["FMWebSID"]) != 0)
					{
						StatusBar_Message_Error= string.Format(_("File \"{0}\" can't be created"), FileNameT.Text);				
						Redirect=true;
						return;
					}
					if (File.Exists(fullPath))
					{
						StatusBar_Message_Error= string.Format(_("MSGID_WVH_5F9B284"),FileNameT.Text);				
						Redirect=true;
						return;
					}
				
					// The name must not clash with a folder either, not only with a file.
					if (Directory.Exists(fullPath))
					{
						StatusBar_Message_Error= string.Format(_("Folder \"{0}\" exists"), FileNameT.Text);				
						Redirect=true;
						return;
					}

					// The remote object does the write; "NEW" is passed to it as is.
					mRemoteObject.WriteTextToFile
						(fullPath, FileContent.Text, (string)Session["FMWebSID"],"NEW");
					StatusBar_Message_Succes= string.Format(_("File \"{0}\""), FileNameT.Text);
					Redirect=true;
				}
				catch (QuotaExceededException qee)
				{
					StatusBar_Message_Error= string.Format(_("MSGID_WVH_1886FA0F"),qee.quotavalue.ToString(),qee.usedvalue.ToString());				
					Redirect=true;
				}
				catch (Exception )
				{
					StatusBar_Message_Error= string.Format(_("MSGID_WVH_1F5FB9D"), FileNameT.Text);				
					Redirect=true;
				}

				// The early returns above skip this, so the typed name and content are not cleared
				// on those paths.
				FileContent.Text = "";
				FileNameT.Text = "";
			}
			else
			{
				// Integer division gives whole kilobytes; e.g. 65536 shows "64" and 1500 shows
				// "1".
				StatusBar_Message_Error= string.Format(_("MSGID_WVH_A4D816"),(MaxFileSize/1024).ToString());				
				Redirect=true;
			}

		}

		protected virtual void OnNewFileAdded()
		{
			if (NewFileAdded != null)
				NewFileAdded();
		}
	
		public void InitL18NStrings ()
		{		
			
			Save.Text = _("MSGID_WVH_3488C37D");
			FileName1.Text = _("MSGID_WVH_3763DA40");
	
				
		}
	
	}
}
