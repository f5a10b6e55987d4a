/*
 * Implements a user control that creates a new folder, named in a text box, inside the user's
 * current folder through the remote file manager service. The click handler trims the name and
 * calls CreateFolder, which checks the name length, the session, the path's place in the file
 * system and any clash with an existing file before asking the remote service to create the
 * folder. Results go into status strings, the NewDirectoryAdded event fires, and the control
 * redirects back to the hosting page with the current folder and the status messages in the query
 * string.
 */
namespace Minonex.Services.FileManager
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;

	/// <summary>
	///		Summary description for FoldersControl.
	/// </summary>
	public partial class FoldersControl : System . Web . UI . UserControl
	{
        #region Events
        /// <summary>
        /// Raised after a non-empty folder name has been processed, whether or not creation
        /// succeeded.
        /// </summary>
        public event NewDirectoryAddedEventHandler NewDirectoryAdded;
        #endregion

        #region Controls Declaratrions
        protected System . Web . UI . WebControls . Button NewFolder;
		protected System . Web . UI . WebControls . TextBox FolderName;
		protected System . Web . UI . WebControls . Label Foldername1;
        #endregion

        #region I18N

        /// <summary>
        /// Looks a message key or literal text up in the shared string table.
        /// </summary>
        public static string _ ( string str )
		{
			return LanmeFen . UI . I18N . GlobalStrings . GetString ( str );
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// OnInit handles the Init event.
		///		Put your initialization code in this method.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
		    this . NewFolder . Click += new EventHandler ( this . NewFolder_Click );
		    this . Load += new System . EventHandler ( this . Page_Load );
		}
		#endregion

        #region MiscFunctions
        /// <summary>
        /// Validates the typed name and creates the folder, leaving its outcome only in the status
        /// strings; the text box is cleared on every path except the early returns after the remote
        /// checks.
        /// </summary>
        private void CreateFolder ()
		{
			Minonex.Remoting.FileManager.FMSessionStruct temp;
			temp = new Minonex.Remoting.FileManager.FMSessionStruct();
			// Names longer than 256 characters are rejected with no remote call.
			if(FolderName.Text.Length > 256)
			{
				StatusBar_Message_Error = _("MSGID_WVH_259A266F");
				FolderName.Text = "";
				return ; // No need to make a remote call, we have all the information here. 
				// It will be overridden in the	 Remote FileManager Service also.
			}

			FolderName.Text = FolderName.Text.Trim();

			try
			{
				// A fresh remote interface is fetched on each call; failing to get it lands in the
				// catch below with the exception text.
				Minonex . Remoting . FileManager . FileManagerRemoteInterface mRemoteObject = FMWeb . GetRemoteInterface ( );

				try
				{
					temp = mRemoteObject.getSession((string)Session["FMWebSID"]);
				}
				catch ( System . Exception )
				{
					Response.Redirect ( "timeout.aspx" ) ;
				}

				// Get the current folder.
				string FMCurrDir = ((FMWeb) Page).SID.FMCurrDir;
				// With no current folder the exception is caught below and reported along with the
				// folder name.
				if ( FMCurrDir == null || "" == FMCurrDir )
				{
					throw new System.Exception("Can't read current directory");
				}
				string userName = (string)Session["FMWebSID"];
				// Physical path = session file-system root + current virtual folder + name, joined
				// without separators.
				string folderName = temp.FileSystemRoot + FMCurrDir + FolderName.Text;
				// A non-zero result means the path lies outside the user's file system; no folder
				// is created.
				if( mRemoteObject.IsWithinFileSystem(folderName, (string)Session["FMWebSID"]) != 0) 
				{
					StatusBar_Message_Error =  string . Format ( _("MSGID_WVH_27CF7682") , FolderName . Text );
					return;
				}

				// Check if the folder already exists as a file
				if ( System . IO . File . Exists ( folderName ) )
				{
					// The target folder exists as a file, return error.
					StatusBar_Message_Error = _("File " + FolderName.Text + "  exists");
					// A file with the same name blocks creation.
					return;                           
				}   
				
				// Try to create it.
				int returnCode = mRemoteObject.CreateFolder(folderName, userName);
				// The remote call returns 0 when created and 1 when the folder already exists; any
				// other value is reported as a failure.
				if(returnCode == 0)
					StatusBar_Message_Succes = _("Folder \"" + FolderName.Text + "\" created");
				else
				{
					if(returnCode == 1)
						StatusBar_Message_Error = _("Folder \"" + FolderName.Text + "\" exists");
					else
						StatusBar_Message_Error = _("Folder \"" + FolderName.Text + "\" can't be created");

				}
			}
			catch ( System . Exception ex )
			{
				// Includes the exception message so that remote and path errors reach the status
				// bar.
				StatusBar_Message_Error = string.Format(_("Folder \"{0}\" couldn't be created. {1}"), FolderName.Text, ex.Message);
			}
			FolderName.Text = "";
		}
        #endregion

        protected virtual void OnNewDirectoryAdded()
		{
		    if(NewDirectoryAdded != null)
				NewDirectoryAdded();
		}
        #region Event Handlers
        /// <summary>
        /// Each path ends in a redirect back to the hosting page; an empty name redirects at once
        /// with only a warning.
        /// </summary>
        private void NewFolder_Click(object sender, System.EventArgs e)
		{
			string TargetNow = null;

			// The name is trimmed here and again in CreateFolder after the length check, so the
			// 256 limit applies to the trimmed text.
			if ( FolderName.Text != null && FolderName.Text != "" )
			{
				FolderName.Text = FolderName.Text.Trim();
				CreateFolder ( ) ;

			}
			else
			{
				// Warns about an empty name; the page's SID is refreshed first so that the
				// redirect targets the current folder.
				StatusBar_Message_Warning = _("MSGID_WVH_36123F57");
				try
				{
					((FMWeb) Page).SID = ((FMWeb) Page).mRemoteObject.getSession((string)Session["FMWebSID"]);
				}
				catch ( System . Exception )
				{
					Response.Redirect ( "timeout.aspx" ) ;
				}
				TargetNow = ((FMWeb) Page).SID.FMCurrDir;
				Response.Redirect (((FMWeb)Page).pagename + "?SID=" + ((FMWeb)Page).session + "&target=" + Server.UrlEncode(TargetNow) + "&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"]) + "&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"]) + "&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"]) + "&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error) + "&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning) + "&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes) );
				
			}
			// Runs only after a non-empty name, because the empty branch has already redirected.
			OnNewDirectoryAdded();
			try
			{
				((FMWeb) Page).SID = ((FMWeb) Page).mRemoteObject.getSession((string)Session["FMWebSID"]);
			}
			catch ( System . Exception )
			{
				Response.Redirect ( "timeout.aspx" ) ;
			}
			TargetNow = ((FMWeb) Page).SID.FMCurrDir;
			Response.Redirect (((FMWeb)Page).pagename + "?SID=" + ((FMWeb)Page).session + "&target=" + Server.UrlEncode(TargetNow) + "&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"]) + "&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"]) + "&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"]) + "&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error) + "&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning) + "&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes) );
		}
        #endregion

        /// <summary>
        /// Sets the label text from the string table; it runs only when the host calls it.
        /// </summary>
        public void InitL18NStrings ()
        {
            Foldername1 . Text = _("MSGID_WVH_3763DA41");
        }

        /// <summary>
        /// Status values for this control; only the three message strings are put into the redirect
        /// URL.
        /// </summary>
        protected StatusCode StatusBar_Code = StatusCode . NULL;
		protected string StatusBar_Message = " ";
		protected string StatusBar_Message_Error = null;
		protected string StatusBar_Message_Warning = null;
		protected string StatusBar_Message_Succes = null;
	}
}
