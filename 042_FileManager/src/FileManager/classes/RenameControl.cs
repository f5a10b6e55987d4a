/*
 * An ASP.NET user control that renames a single selected file or folder through the remote file
 * manager and then redirects to the folder view. Page_Load sets the localized captions and a
 * client-side onclick script on the first request. Rename_Click reads the comma-separated
 * "filelist" request value, accepts exactly one entry and builds full old and new paths under the
 * session's file system root. It calls RenameFileFolder and maps the return code to a status
 * message. It then raises FileOrFolderRenamed, reloads the page's session and redirects, and
 * GetRelativePath shortens paths for the messages.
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


/////////////////////////////////////////////////////////////////////////////
//	Description
//		Interface cretted to notify when a file or folder has been modified. 
//
/////////////////////////////////////////////////////////////////////////////
namespace Minonex.Services.FileManager
{
	/// <summary>
	/// Carries no arguments, so subscribers learn only that a rename was attempted, not which item.
	/// </summary>
	public delegate void FileOrFolderRenamedEventHandler();

	/// <summary>
	///this Class Renames the file or folder to the user	
	///  
	///
	/// </summary>
	public class RenameControl : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label Heading;
		protected System.Web.UI.WebControls.TextBox RenameTo;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Button Rename;
		protected System.Web.UI.WebControls.Label Label2;

		////////////////////////////////////////////////////
		// Declaration of event FileOrFolderRenamed
		////////////////////////////////////////////////////

		public static string _(String str)
		{

			return (LanmeFen.UI.I18N.GlobalStrings.GetString(str));

		}

		/// <summary>
		/// Event added to notify if a file or folder is renamed.
		/// </summary>
		public event FileOrFolderRenamedEventHandler FileOrFolderRenamed;

		/// <summary>
		/// InitL18NStrings runs on every load, while the captions and the onclick script are set
		/// only on the first request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			InitL18NStrings();
			if(!IsPostBack)
			{
				Rename.Text = _("MSGID_WVH_3763DA30");
				// The client-side onclick script text also comes from the localized string table.
				Rename.Attributes.Add("onclick", _("MSGID_WVH_1E2D521D"));
				Heading.Text= _("MSGID_WVH_1A66246B");
				Label1.Text=_("MSGID_WVH_36D03CBB");
			}
		}

		protected String StatusBar_Message_Error = null;
		protected String StatusBar_Message_Warning = null;
		protected String StatusBar_Message_Succes = null;
		protected bool Redirect=false;
		/// <summary>
		/// Set only when the renamed item is the one named by FullPath; it decides which FullPath
		/// the redirect carries.
		/// </summary>
		protected bool FileinList=false;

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
			this.Rename.Click += new System.EventHandler(this.Rename_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		/// <summary>
		/// Performs the Renaming
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Rename_Click(object sender, System.EventArgs e)
		{
			FMSessionStruct sessionContext = new FMSessionStruct();
			string oldName = null;
			string newName = null;

			// This length check runs before trimming, unlike the one in the new-file control.
			if(RenameTo.Text.Length>256)
			{
				StatusBar_Message_Error= _("MSGID_WVH_1787CB5E");
				Redirect=true;
				RenameTo.Text="";
			}
			else
			{
				if(RenameTo.Text!=null && RenameTo.Text!="")
			{
				RenameTo.Text = RenameTo.Text.Trim();
				try
				{
					// The selection arrives as comma-separated, URL-encoded entries; e.g. "a,b"
					// gives two entries and falls to the error branch below.
					char[] delimiter = {','};
					string[] toRename = null;
					string fileList = Request["filelist"];
					if(fileList == null)
					{
						StatusBar_Message_Warning = _("MSGID_WVH_203FB57E");
						Redirect=true;
					}
					else
					{
						toRename = fileList.Split(delimiter);
							
						if((toRename == null)  || (toRename.Length==0))
						{
							StatusBar_Message_Error = _("MSGID_WVH_1B4CA504");
							Redirect=true;
						}
						else if (toRename.Length == 1)
						{
							int retcode;
							FileManagerRemoteInterface remoteObject = FMWeb.GetRemoteInterface();
							try
							{
								sessionContext = remoteObject.getSession((string)Session["FMWebSID"]);
							}
							catch(Exception )
							{
								Response.Redirect("timeout.aspx");
							}
							string strCurrDir = ((FMWeb)this.Page).SID.FMCurrDir;
							string strSid =(string) Session["FMWebSID"];
							// The decoded entry is appended to the root with no separator, so it
							// must carry its own leading backslash; GetFullPath resolves any "."
							// or ".." segments.
							oldName = Path.GetFullPath(sessionContext.FileSystemRoot +Server.UrlDecode(toRename[0]));
							// The new name is always placed in the current directory.
							newName = Path.GetFullPath(sessionContext.FileSystemRoot + strCurrDir +RenameTo.Text);
								 
							retcode = remoteObject.RenameFileFolder(oldName, newName,strSid);
							// 0 means renamed, 1 means the target already exists, and any other
							// value is a generic failure.
							if (retcode==0)
							{
								StatusBar_Message_Succes= string.Format(_("\"{0}\" was renamed to \"{1}\""),
									GetRelativePath(oldName,sessionContext.FileSystemRoot), GetRelativePath(newName,sessionContext.FileSystemRoot) );
								// The raw FullPath from the query string must match the normalized
								// old path exactly for the redirect to follow the item to its new
								// name.
								if(Request.QueryString["FullPath"]==oldName)
								{
									FileinList=true;
								}
								Redirect=true;
							}
							else if (retcode==1)
							{
								StatusBar_Message_Error= string.Format(_("\"{0}\"already exists"), RenameTo.Text);				
								Redirect=true;
							}
							else
							{
								StatusBar_Message_Error= string.Format(_("Can't rename to \"{0}\""), RenameTo.Text);
								Redirect=true;
							}
						}
						else
						{
							StatusBar_Message_Error= _("MSGID_WVH_36D03CBB");
							Redirect=true;
						}
					}
				}
				catch (Exception )
				{
					StatusBar_Message_Error= string.Format(_("Can't rename to \"{0}\""), RenameTo.Text);
					Redirect=true;
				}

			}
			else
			{
				StatusBar_Message_Warning= _("MSGID_WVH_29086327");
				Redirect=true;
			}
				// Clears the box on every path that passed the length check; the length error
				// clears it separately.
				RenameTo.Text="";
			}
			
			// Raised after every click, whether the rename succeeded or not.
			OnFileOrFolderRenamed();
			try
			{
				((FMWeb)this.Page).SID = ((FMWeb)this.Page).mRemoteObject.getSession((string)Session["FMWebSID"]);
			}
			catch(Exception )
			{
				// A failed session reload here goes to the error page rather than the timeout
				// page.
				Response.Redirect("error.aspx");
			}
			string currDir =((FMWeb)this.Page).SID.FMCurrDir;	
			if(FileinList)
			{
				// Same as the redirect below except that FullPath now points at the renamed item.
				Response.Redirect(((FMWeb)this.Page).pagename+"?SID="+((FMWeb)this.Page).session+"&target="+Server.UrlEncode(currDir)+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="+Server.UrlEncode(newName)+"&StatusBar_Message_Error="+Server.UrlEncode(StatusBar_Message_Error)+"&StatusBar_Message_Warning="+Server.UrlEncode(StatusBar_Message_Warning)+"&StatusBar_Message_Succes="+Server.UrlEncode(StatusBar_Message_Succes)+"");
			}
			else
			{
				Response.Redirect(((FMWeb)this.Page).pagename+"?SID="+((FMWeb)this.Page).session+"&target="+Server.UrlEncode(currDir)+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="+Server.UrlEncode(Request.QueryString["FullPath"])+"&StatusBar_Message_Error="+Server.UrlEncode(StatusBar_Message_Error)+"&StatusBar_Message_Warning="+Server.UrlEncode(StatusBar_Message_Warning)+"&StatusBar_Message_Succes="+Server.UrlEncode(StatusBar_Message_Succes)+"");
			}

		}

		/// <summary>
		/// Strips the root by character count, so the path must start with the root; e.g.
		/// "D:\data\docs\a.txt" under "D:\data" gives "\docs\a.txt", and under "D:\data\" the
		/// missing backslash is added back.
		/// </summary>
		public string GetRelativePath(string path, string root)
		{
			string path1 = Path.GetFullPath(path);
			string path2 = Path.GetFullPath(root);
			string relPath = path1.Substring(path2.Length);
			if (!relPath.StartsWith(@"\"))
			{
				relPath = "\\" + relPath; 
			}

			return relPath;
		}

		protected virtual void OnFileOrFolderRenamed()
		{
			if (FileOrFolderRenamed != null)
			{
				FileOrFolderRenamed();
			}
		}
	
		/// <summary>
		/// Empty, though Page_Load calls it on every load.
		/// </summary>
		public void InitL18NStrings()
		{		
		}
	
	}
}
