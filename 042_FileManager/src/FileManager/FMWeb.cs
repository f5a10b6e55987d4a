/*
 * Renders a web file manager page that lists one directory of a hosted site's file tree and links
 * to per-file actions, asking a remote file-manager service for every file-system query. Each
 * request carries its state in the query string: the session id, a target directory, the action
 * and sub-operation, and three status messages. Page_Load binds the remote session and derives
 * styling and help URLs from the referring page. On a first GET it calls HandlePageLoad, which
 * picks the panel to show, lists the directory through LoadDisplayData and listDirectory, and
 * fills the status bar last. Navigation buttons and the directory drop-down redirect back to this
 * page with a new target, so every view is rebuilt from the query string.
 */
namespace Minonex.Services.FileManager
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Minonex.Remoting.FileManager;
	using Minonex.CP.Lib;
	using LanmeFen.UI;
	using Minonex.UI.Calendar;
	using Minonex.UI.Wizard;

	public class FMWeb : System.Web.UI.Page
	{
		/// <summary>
		/// Icon markup placed in front of link text in the listing: folder icons for directory
		/// entries, file and image icons for file rows.
		/// </summary>
		string strFolderIcon = "<img src='Images/folderIcon.gif' width='16' height='16' hspace='4' vspace='0' border='0' alt='' align='baseline'>";
		string strParentFolderIcon = "<img src='Images/parentFolderIcon.gif' width='16' height='16' hspace='4' vspace='0' border='0' alt='' align='baseline'>";
		string strFileIcon = 	"<img src='Images/fileIcon.gif' alt='Edit file in browser' width='16' height='16' hspace='4' vspace='0' border='0' alt='' align='baseline'>";
		string strImageIcon = 	"<img src='Images/imageIcon.gif' width='16' height='16' hspace='4' vspace='0' border='0' alt='' align='baseline'>";

		/// <summary>
		/// Target of every self-link and redirect built below; the constructor assigns the same
		/// value again.
		/// </summary>
		public string pagename = "FileManager.aspx";

		/// <summary>
		/// Session id for the remote service, taken from the SID query value by CheckSID and passed
		/// to most remote calls.
		/// </summary>
		public string session = null;
		/// <summary>
		/// Snapshot of the remote session's state; it is reloaded with getSession after remote
		/// setters so the folders, root and help host read later reflect the change.
		/// </summary>
		public FMSessionStruct SID;
		public Label CurrentFileFolder;
		/// <summary>
		/// Stylesheet URL, either already stored in the remote session or built from the referrer
		/// in Page_Load.
		/// </summary>
		public string CssLink;
		
		protected PermissionTableControl PermissionTable;
		protected FolderOperationsControl FolderOperationsCtl;		
		protected GlobalStatusBarControl GlobalStatusBar1;
		public GlobalToolBar GlobalToolBar1;
		protected DropDownList DirNavList;
		protected Label lblFiles;
		protected LinkButton RootFolder;
		protected LinkButton FTPFolder;
		protected LinkButton FTPLogFolder;
		protected LinkButton WebFolder;
		protected LinkButton WebLogFolder;
		protected HyperLink FMHelp;
		protected HtmlGenericControl dirCaption;
		protected Label componenttitle;
		// localization strings
		private string parentdirname = _("MSGID_WVH_1518BD57");
		private string currdirname = _("MSGID_WVH_287F7B9F");
		// end localization strings

		protected string StatusBar_Message_Error = null;
		/// <summary>
		/// Each of the three messages is written into the query string of generated links and
		/// redirects, so DisplayStatusBar can show it on the following request.
		/// </summary>
		protected string StatusBar_Message_Warning = null;
		protected string StatusBar_Message_Succes = null;
		/// <summary>
		/// Set by LoadDisplayData when it raises a warning in this request; DisplayStatusBar then
		/// shows StatusBar_Message_Warning directly instead of waiting for a query-string round
		/// trip, and clears the flag.
		/// </summary>
		private bool redirectto = false;

		public FileManagerRemoteInterface mRemoteObject;

		/// <summary>
		/// Obtains the remote interface as the page is constructed; if that throws, only the error
		/// message is set and mRemoteObject stays null.
		/// </summary>
		public FMWeb()
		{
			pagename = "FileManager.aspx";
			session = null;


			try
			{
				mRemoteObject=GetRemoteInterface();
			}

			catch (Exception e)
			{
				StatusBar_Message_Error = _("MSGID_WVH_2AB3DD48");
			}

		}

		/// <summary>
		/// Looks up a localized string by message id through the shared global string table;
		/// user-visible texts that are not hard-coded go through it.
		/// </summary>
		public static string _(string str)
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before the base call, so the event wiring, including Load
			// to Page_Load, is in place before the base page raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			RootFolder.Click += new System.EventHandler(this.RootFolder_Click);
			FTPFolder.Click += new System.EventHandler(this.FTPFolder_Click);
			FTPLogFolder.Click += new System.EventHandler(this.FTPLogFolder_Click);
			WebFolder.Click += new System.EventHandler(this.WebFolder_Click);
			WebLogFolder.Click += new System.EventHandler(this.WebLogFolder_Click);
			DirNavList.SelectedIndexChanged += new System.EventHandler(this.DirNavList_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Classifies the request for HandlePageLoad. A non-empty file value forces FILEOP unless
		/// FileManagerAction is PERMISSION; otherwise the action value itself is returned, with
		/// FILEOP folded into FOLDEROP. For example, file=a.txt with no action gives FILEOP, while
		/// no file and no action gives null, which HandlePageLoad's switch sends to its default
		/// case.
		/// </summary>
		private string GetActionType() {
			string type = "FOLDEROP";

			try {
				if (Request.QueryString["file"] != null && "" != Request.QueryString["file"]
					&& Request.QueryString["FileManagerAction"] != "PERMISSION")
					type = "FILEOP";
				else {
					type = Request.QueryString["FileManagerAction"];
					if (type == "FILEOP")
					type = "FOLDEROP";
				}
			}
			catch(Exception e) {
				type = "FOLDEROP";
			}

			return type;
		}
				
		/// <summary>
		/// Returns IMAGE only when no file value is present and an image value is; a request
		/// carrying both is treated as FILE.
		/// </summary>
		private string GetViewTarget() {
			string view = "FILE";

			if (Request.QueryString["file"] != null)
				view = "FILE";
			else if (Request.QueryString["image"] != null)
				view = "IMAGE";
			else 
				view= "FILE";
			return view;
		}


		
		/// <summary>
		/// Builds the application-relative images folder path: the application path followed by
		/// "/Images/".
		/// </summary>
		private string GetImagePath() {
			return HttpContext.Current.Request.ApplicationPath + "/" + 	"Images" + "/";
		}


		/// <summary>
		/// Fills the global status bar from the three status messages in the query string, then
		/// from this request's own warning. Each message that is present and non-empty enables its
		/// section with a colored icon; an absent or empty one disables it. Any exception hides the
		/// whole bar.
		/// </summary>
		public void DisplayStatusBar()
		{
			try {
				string defstr = Request.QueryString["StatusBar_Message_Error"];
				string statestr = Request.QueryString["StatusBar_Message_Warning"];
				string succstr = Request.QueryString["StatusBar_Message_Succes"];
			
				if (Request.QueryString["StatusBar_Message_Error"] != null
					&& "" != Request.QueryString["StatusBar_Message_Error"]) {
					GlobalStatusBar1.Visible = true;
					GlobalStatusBar1.EnableError();
					GlobalStatusBar1.ImageUrlError = "Images/redball_small.gif";
					string str = defstr; 
					if (str == null || "" == str)
						GlobalStatusBar1.StatusMessageError = _("MSGID_WVH_25EEE686");
					else
						GlobalStatusBar1.StatusMessageError = str;
				}
				else
					GlobalStatusBar1.DisableError();
				
				if (Request.QueryString["StatusBar_Message_Warning"] != null
					&& "" != Request.QueryString["StatusBar_Message_Warning"]) {
					GlobalStatusBar1.Visible = true;
					GlobalStatusBar1.EnableWarning();
					GlobalStatusBar1.ImageUrlWarning = "Images/yellowball_small.gif";
					string str = statestr; 
					if (str == null || "" == str)
						GlobalStatusBar1.Visible = false;
					else
						GlobalStatusBar1.StatusMessageWarning = str;
				}
				else
					GlobalStatusBar1.DisableWarning();
				
				if (Request.QueryString["StatusBar_Message_Succes"] != null
					&& "" != Request.QueryString["StatusBar_Message_Succes"]) {
					GlobalStatusBar1.Visible = true;
					GlobalStatusBar1.EnableSucces();
					GlobalStatusBar1.ImageUrlSucces = "Images/greenball_small.gif";
					string str = succstr; 
					if (str == null || "" == str)
						GlobalStatusBar1.StatusMessageSucces = _("MSGID_WVH_8024E80");
					else
						GlobalStatusBar1.StatusMessageSucces = str;
				}
				else
					GlobalStatusBar1.DisableSucces();
				// Hides the bar when all three parameters are present but empty, as in the listing
				// links, which pass them blank.
				if (Request.QueryString["StatusBar_Message_Succes"] == ""
					&&Request.QueryString["StatusBar_Message_Error"] == ""
					&& Request.QueryString["StatusBar_Message_Warning"] == "")
					GlobalStatusBar1.Visible = false;

				// A warning raised during this request is shown over the query-string one; the
				// flag is reset so it appears once.
				if (redirectto) {
					GlobalStatusBar1.Visible = true;
					GlobalStatusBar1.EnableWarning();
					GlobalStatusBar1.ImageUrlWarning = "Images/yellowball_small.gif";
					string str = StatusBar_Message_Warning; 
					if (str == null || "" == str)
						GlobalStatusBar1.Visible = false;
					else
						GlobalStatusBar1.StatusMessageWarning = str;
					redirectto = false;
				}

			}
			catch (Exception e) {
				GlobalStatusBar1.Visible = false;
			}
		}
		
		/// <summary>
		/// Rebuilds the page body. It hides the permission table, status bar and folder-operation
		/// panel, shows the one matching GetActionType, lists the current directory, drops the
		/// FMWebError session entry, and shows the status bar last, because LoadDisplayData can set
		/// the warning and redirectto that DisplayStatusBar reads.
		/// </summary>
		private void HandlePageLoad() {
			
			PermissionTable.Visible = false;
			GlobalStatusBar1.Visible = false;
			FolderOperationsCtl.Visible = false;
			
			switch (GetActionType()) {
				case "FILEOP" :
					
					switch (GetViewTarget()) {
						case "FILE" :
							// A file request shows no folder-operation panel; image and other view
							// targets keep the visibility reset above.
							FolderOperationsCtl.Visible = false;
							break;
				
						case "IMAGE" :
							break;

						default:
							break;
					}
					break;
				
				case "PERMISSION":
					// Points the toolbar help at the permissions topic only in this mode.
					GlobalToolBar1.helpfilename = "wvh_setting_permissions_for_files_and_folders.htm";
					PermissionTable.Visible = true;
					break;
				
				case "FOLDEROP":
					FolderOperationsCtl.Visible = true;
					break;

				// Covers a null or unknown action, leaving both panels hidden.
				default:
					PermissionTable.Visible = false;
					FolderOperationsCtl.Visible = false;
					break;
			}
		
			LoadDisplayData();
			Context.Session.Remove("FMWebError");
			
			DisplayStatusBar();
		}
		
		/// <summary>
		/// Runs on every request. It creates the remote session from query values, binds it through
		/// CheckSID and refuses requests without a referrer. The scheme-and-host part of the
		/// referrer supplies the stylesheet link and the help host, each stored in the remote
		/// session only while still empty there. The session is then reread, the help link built,
		/// the body rebuilt on first load, folder-operation events subscribed and the help anchor
		/// chosen by action.
		/// </summary>
		public void Page_Load(System.Object sender, System.EventArgs e)
		{
			// Convert.ToInt32 turns a missing w3svc or ftp value into 0 and throws on non-numeric
			// text.
			mRemoteObject.CreateSID(Request.QueryString["SID"],
				Request.QueryString["ADPath"],
				Request.QueryString["FSTRoot"],
				Convert.ToInt32(Request.QueryString["w3svc"]),
				Convert.ToInt32(Request.QueryString["ftp"]));
			
			const string redirecturl = @"/admin";

			CheckSID();
			
			string CSSFileClient = Request.QueryString["CSSFile"];

			FMHelp.Visible = true;

			// Without a referrer the page writes a message and ends the response, since the
			// stylesheet and help host are both cut from the referring URL.
			if (Request.UrlReferrer == null) {
				Response.Write(_("MSGID_WVH_39C40168"));
				Response.End();
				return;
			}
			String ReferrerPath = Request.UrlReferrer.AbsolutePath;
			String ReferrerURL = Request.UrlReferrer.AbsoluteUri;	
			
			if (SID.CSSFile == null || "" == SID.CSSFile) {
				// Takes the referrer's absolute URI up to where its path starts, that is the
				// scheme and host, and appends the admin branding folder and the CSSFile query
				// value.
				CssLink =  ReferrerURL.Substring(0, ReferrerURL.IndexOf(ReferrerPath)) + redirecturl + "/brandingFiles/" + CSSFileClient;
				mRemoteObject.SetCssFile(session, CssLink);
			} else {
				CssLink = SID.CSSFile;
			}
			
			string RecAdmin;
			// The org admin value from the query is stored only when the remote session has none
			// yet.
			if (SID.OrgAdmin == null || "" == SID.OrgAdmin) {
				RecAdmin = Request.QueryString["orgadmin"];
				mRemoteObject.SetOrgAdmin(session, RecAdmin);
			}

			if (SID.HelpUrlHost == null || "" == SID.HelpUrlHost) {
				if (Request.UrlReferrer != null)
					mRemoteObject.SetHelpUrl(session, ReferrerURL.Substring(0, ReferrerURL.IndexOf(ReferrerPath)));
			}



			
			// read the session ID again, as it could have been modified 
			try{
				// The setters above change remote state, so SID is refreshed before its
				// HelpUrlHost is read.
				SID = mRemoteObject.getSession(session);
			} catch(Exception ex) {
				// Session timed out but not checked before by isvalidsession
				Response.Redirect("timeout.aspx");
			}
			
			GlobalStatusBar1.Visible = false;
			
			// The help icon and help page both hang off the stored help host under the admin path;
			// the anchor is refined below.
			FMHelp.ImageUrl =  SID.HelpUrlHost + redirecturl+ "/images/help_context.gif";
			FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_perform_folder_operations.htm";
			FMHelp.Target = "new";
			FMHelp.ToolTip = "File Manager Help";
			

			// Only a first GET renders here; on a postback the body is rebuilt by the
			// folder-operation event handlers, or a click handler redirects.
			if (!IsPostBack) {
				HandlePageLoad();				
			}
			
			// Subscribed on every request, postbacks included, because the control raises these
			// events after Load during postback processing; each handler reruns HandlePageLoad.
			FolderOperationsCtl.NewFileAdded += new NewFileAddedEventHandler(NewFileAdded_Handler);
			FolderOperationsCtl.NewDirectoryAdded += new NewDirectoryAddedEventHandler(NewDirectoryAdded_Handler);
			FolderOperationsCtl.FileOrFolderDeleted += new FileOrFolderDeletedEventHandler(FileOrFolderDeleted_Handler);
			FolderOperationsCtl.FileOrFolderRenamed += new FileOrFolderRenamedEventHandler(FileOrFolderRenamed_Handler);
			FolderOperationsCtl.NewFileUploaded += new NewFileUploadedEventHandler(NewFileUploaded_Handler);

			// Chooses the help anchor: the permissions topic, a per-operation anchor for known
			// folder operations, or the upload anchor when no action matches; an unknown folder
			// operation keeps the link set above.
			switch (Request.QueryString["FileManagerAction"]) {
				case "PERMISSION" :
					FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_setting_permissions_for_files_and_folders.htm";
					break;
				case "FOLDEROP" :
					switch (Request.QueryString["FolderOperations"]) {
						case "UPLOAD" :
							FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_perform_folder_operations.htm" + "#upload files";
							break;
						case "NEWFILE" :
							FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_perform_folder_operations.htm" + "#create_file";
							break;
						case "NEWFOLDER" :
							FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_perform_folder_operations.htm" + "#create folder";
							break;
						case "DELETE" :
							FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_perform_folder_operations.htm" + "#delete folder";
							break;
						case "RENAME" :
							FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_perform_folder_operations.htm" + "#rename folder";
							break;
						case "EDIT" :
							FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_perform_folder_operations.htm" + "#Edit_files";
							break;
						default:
							break;
					}
					break;
				default:
					FMHelp.NavigateUrl =  SID.HelpUrlHost + redirecturl + "/help/siteadmin/services/WebHosting/4.0.0/wvh_help.htm"+ "#wvh_perform_folder_operations.htm" + "#upload files";
					break;
			}

			// Button and title captions are set on every request, after the body, through the
			// localization lookup.
			InitL18NStrings();
		}

		/// <summary>
		/// Called after the folder-operation control adds a file; like the four handlers below it,
		/// it reruns HandlePageLoad so the listing reflects the change.
		/// </summary>
		protected void NewFileAdded_Handler()
		{
			HandlePageLoad();
		}

		protected void NewDirectoryAdded_Handler()
		{
			HandlePageLoad();
		}

		protected void FileOrFolderDeleted_Handler()
		{
			HandlePageLoad();
		}

		protected void FileOrFolderRenamed_Handler()
		{
			HandlePageLoad();
		}

		protected void NewFileUploaded_Handler()
		{
			HandlePageLoad();
		}

		/// <summary>
		/// Binds the page to the session named by the SID query value. With a value and no current
		/// session the value is adopted; a different value clears the session and sets an error.
		/// The remote session is then fetched, and a failure redirects to timeout.aspx. Without a
		/// value the session is marked invalid. The final id, possibly null, is stored in
		/// Session["FMWebSID"], which folder-operation and file checks read later.
		/// </summary>
		private void CheckSID()
		{
			if (Request.QueryString["SID"] != null
				&& "" != Request.QueryString["SID"])
			{
			
				if (session == null)
				{
					session = Request.QueryString["SID"];
				}
				else if (session !=  Request.QueryString["SID"])
				{
					session = null;
					StatusBar_Message_Error = _("MSGID_WVH_2E82071D");
				
				}
				
				try{
					SID = mRemoteObject.getSession(session);
				} catch(Exception ex) {
					// Session timed out
					StatusBar_Message_Error = _("MSGID_WVH_A61876A");
					Response.Redirect("timeout.aspx");
				}
			}
			else
			{
				SID.IsValid = false;
				session = null;
				StatusBar_Message_Error = _("MSGID_WVH_6019D12");

			}

			Session["FMWebSID"] = session;
		}

		/// <summary>
		/// Decides which directory to show, lists it, and records it as the session's current
		/// directory. Keywords from GetValidTarget map to the session's named folders, converted to
		/// relative paths, and set the folder operation to MODIFY; any other validated target is
		/// used as is, and no target means the root. If listDirectory lists a different directory
		/// than requested, a warning names both and redirectto makes it show in this request.
		/// </summary>
		private void LoadDisplayData()
		{
			string currDir = null;
			string sessionid = null;
			if (Request.QueryString["target"] != null
				&& "" != Request.QueryString["target"])
			{
				
				string wfolder = GetValidTarget(Request.QueryString["target"].ToString());
				switch (wfolder.ToUpper()) {
					case "WEBFOLDER":
						currDir = GetRelativePath(SID.WebFolder);
						if(SID.IISIndex < 1) {
							StatusBar_Message_Warning = _("MSGID_WVH_2B3E2A70");
						}
						sessionid = (string)Session["FMWebSID"];
						
						SID.FolderOperation = FolderOperations.MODIFY;
						mRemoteObject.SetFolderOperation(sessionid,SID.FolderOperation);
						break;
					case "FTPFOLDER":
						currDir = GetRelativePath(SID.FTPFolder);
						// An FTP index below 1 sets a warning and redirectto so it appears in this
						// request.
						if(SID.FTPIndex < 1) {
							StatusBar_Message_Warning = _("MSGID_WVH_35AADEE");
							redirectto = true;
						}
						sessionid = (string)Session["FMWebSID"];
						
						SID.FolderOperation = FolderOperations.MODIFY;
						mRemoteObject.SetFolderOperation(sessionid,SID.FolderOperation);
						break;
					case "WEBLOGFOLDER":
						currDir = GetRelativePath(SID.WebLogFolder);
						if(SID.IISIndex < 1) {
							StatusBar_Message_Warning = _("MSGID_WVH_2B3E2A70");
							redirectto = true;
						}
						sessionid = (string)Session["FMWebSID"];
						
						SID.FolderOperation = FolderOperations.MODIFY;
						mRemoteObject.SetFolderOperation(sessionid,SID.FolderOperation);
						break;
					case "FTPLOGFOLDER":
						currDir = GetRelativePath(SID.FTPLogFolder);
						if(SID.FTPIndex < 1) {
							StatusBar_Message_Warning = _("MSGID_WVH_35AADEE");
							redirectto = true;
						}
						sessionid = (string)Session["FMWebSID"];
						
						SID.FolderOperation = FolderOperations.MODIFY;
						mRemoteObject.SetFolderOperation(sessionid,SID.FolderOperation);
						break;

					case "ROOT":
						// "\" is the relative form of the file system root.
						currDir = "\\";
						sessionid = (string)Session["FMWebSID"];
						
						SID.FolderOperation = FolderOperations.MODIFY;
						mRemoteObject.SetFolderOperation(sessionid,SID.FolderOperation);
						break;

					default:
						currDir = wfolder;
						break;

				}
			}
			else {
				currDir = "\\";
			}

			lblFiles.Text = "";
			// listDirectory returns the relative path it actually listed, which can differ from
			// currDir when the remote service falls back to a valid parent.
			string validdir = listDirectory(currDir);

			if (!IsSameDirectory(validdir, currDir)) {
				StatusBar_Message_Warning = string.Format(_("MSGID_WVH_164428E9"), currDir, validdir);
				redirectto = true;
			}

			// Stores the listed directory remotely, then rereads SID so later reads see it; a
			// failed reread redirects to timeout.aspx.
			mRemoteObject.SetFMCurrDir(session, validdir);

			try{
				SID = mRemoteObject.getSession(session);
			} catch(Exception ex) {
				// Session timed out but not checked before by isvalidsession
				Response.Redirect("timeout.aspx");
			}
		}

		/// <summary>
		/// Compares two root-relative paths case-insensitively after resolving them under the file
		/// system root, so "\www\" and "\WWW\" count as the same, as do "\a\..\b\" and "\b\", since
		/// GetFullPath collapses dot segments.
		/// </summary>
		private bool IsSameDirectory(string dir1, string dir2) {
			string d1 = System.IO.Path.GetFullPath(SID.FileSystemRoot + "\\" + dir1);
			string d2 = System.IO.Path.GetFullPath(SID.FileSystemRoot + "\\" + dir2);
			if (d1.ToUpper() != d2.ToUpper())
				return false;
			return true;
		}

		/// <summary>
		/// Fills the directory drop-down with every ancestor prefix of a root-relative path and
		/// selects the deepest. For "\www\logs\" the split on backslash gives "", "www", "logs",
		/// "", so three entries result: "\", "\www\", "\www\logs\". The last split element is
		/// dropped, so the path must end with a backslash, as GetRelativePath output does; null,
		/// empty or unrooted input leaves the list untouched.
		/// </summary>
		private void PopulateDirNavList(string dirc) {
			
			if (dirc == null || dirc == "" || !dirc.StartsWith("\\")) {
				return;
			}

			string[] dirarray, dirarray2;

			char[] delimiter = new char[1];
			delimiter[0] = '\\';

			if (dirc != "\\") {
				dirarray = dirc.Split(delimiter);
				dirarray2 = new string[dirarray.Length-1];

				dirarray2[0] = @"\";
				for (int count=1; count < dirarray.Length-1; count++) {
					dirarray2[count] = dirarray2[count-1] + dirarray[count] + @"\";
				}

				DirNavList.Items.Clear();
				for(int count=0; count < dirarray2.Length; count++) {
					DirNavList.Items.Add(dirarray2[count]);
				}
				DirNavList.SelectedIndex = DirNavList.Items.Count-1;
			}
			else {
				DirNavList.Items.Clear();
				DirNavList.Items.Add("\\");
				DirNavList.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Appends one listing row for a non-image file to lblFiles. In FOLDEROP mode with DELETE
		/// or RENAME, a checkbox named filelist comes first, its value the relative directory plus
		/// the name. In PERMISSION mode the icon and the name both link back to this page with the
		/// file selected and blank status messages. Otherwise the icon links back with file set,
		/// which opens the file through DisplayTextFile on the next request, and the name links to
		/// Download.aspx.
		/// </summary>
		private void ProcessTextFile(String currDir, FMFileInfo dirFile)
		{	
			
			String chkfilelink = "<INPUT type=\"checkbox\" name=\"filelist\" value=\""
				+ Server.UrlEncode(GetRelativePath(dirFile.DirectoryName))
				+ @"\" + Server.HtmlEncode(dirFile.Name) + "\">";
			if ("DELETE" == Request.QueryString["FolderOperations"]
				|| "RENAME" == Request.QueryString["FolderOperations"])
				if ("FOLDEROP" == Request.QueryString["FileManagerAction"])
					lblFiles.Text = lblFiles.Text + chkfilelink;

			if (Request.QueryString["FileManagerAction"] == "PERMISSION") {
				lblFiles.Text = lblFiles.Text + "<a methods=post"
					+ " title='Check permission'"+" href=" + pagename
					+"?SID=" + session
					+"&target=" + Server.UrlEncode(GetRelativePath(currDir))
					+"&file=" + Server.UrlEncode(dirFile.Name) 
					+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
					+"&StatusBar_Message_Error=&StatusBar_Message_Warning=&StatusBar_Message_Succes=>"
					+ "<img src='Images/fileIcon.gif' alt='Check permission ' width='16' height='16' hspace='4' vspace='0' border='0' alt='' align='baseline'>" + "</a>";
				lblFiles.Text = lblFiles.Text + "<a methods=post"
					+ " title='Check permission'"+" href=" + pagename
					+"?SID=" + session
					+"&target=" + Server.UrlEncode(GetRelativePath(currDir))
					+"&file=" + Server.UrlEncode(dirFile.Name) 
					+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
					+"&StatusBar_Message_Error=&StatusBar_Message_Warning=&StatusBar_Message_Succes=>"
					+ Server.HtmlEncode(dirFile.Name) + "</a><br>";
			}
			else {
				lblFiles.Text = lblFiles.Text + "<a methods=post href=" + pagename
					+"?SID=" + session
					+"&target=" + Server.UrlEncode(GetRelativePath(currDir))
					+"&file=" + Server.UrlEncode(dirFile.Name) 
					+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
					+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
					+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
					+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
					+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
					+ @">" + strFileIcon + "</a>";
				lblFiles.Text = lblFiles.Text + "<a methods=post title='" 
					+ "Download \"" + Server.HtmlEncode(dirFile.Name).Replace("'", "&#39;") + "\"'"
					+ " href=Download.aspx?SID=" + session
					+"&file=" + Server.UrlEncode(dirFile.Name) 
					+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
					+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
					+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
					+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
					+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
					+">" + Server.HtmlEncode(dirFile.Name) + "</a><br>";
			}
		}

		/// <summary>
		/// Same row layout as ProcessTextFile, but the permission links pass the name as image
		/// rather than file and use the image icon. Outside PERMISSION mode the icon link uses
		/// file, so opening an image goes through the text-file path.
		/// </summary>
		private void ProcessImageFile(String currDir, FMFileInfo dirFile)
		{
			String chkfilelink = "<INPUT type=\"checkbox\" name=\"filelist\" value=\""
				+ Server.UrlEncode(GetRelativePath(dirFile.DirectoryName))
				+ @"\" + Server.HtmlEncode(dirFile.Name) + "\">";
			if ("DELETE" == Request.QueryString["FolderOperations"]
				|| "RENAME" == Request.QueryString["FolderOperations"])
				if ("FOLDEROP" == Request.QueryString["FileManagerAction"])
					lblFiles.Text = lblFiles.Text + chkfilelink;

			if (Request.QueryString["FileManagerAction"] == "PERMISSION") {
				lblFiles.Text = lblFiles.Text + "<a methods=post"
					+ " title='Check permission'"+" href=" + pagename
					+"?SID=" + session
					+"&target=" + Server.UrlEncode(GetRelativePath(currDir))
					+"&image=" + Server.UrlEncode(dirFile.Name) 
					+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
					+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
					+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
					+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
					+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
					+ @">" + strImageIcon + "</a>";
				lblFiles.Text = lblFiles.Text + "<a methods=post"
					+ " title='Check permission'"+" href=" + pagename
					+"?SID=" + session
					+"&target=" + Server.UrlEncode(GetRelativePath(currDir))
					+"&image=" + Server.UrlEncode(dirFile.Name) 
					+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
					+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
					+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
					+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
					+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
					+ @">" + Server.HtmlEncode(dirFile.Name) + "</a><br>";
			}
			else {
				lblFiles.Text = lblFiles.Text + "<a methods=post href=" + pagename
					+"?SID=" + session
					+"&target=" + Server.UrlEncode(GetRelativePath(currDir))
					+"&file=" + Server.UrlEncode(dirFile.Name) 
					+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
					+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
					+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
					+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
					+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
					+ @">" + strImageIcon + "</a>";
				lblFiles.Text = lblFiles.Text + "<a methods=post href=Download.aspx?SID=" + session
					+"&file=" + Server.UrlEncode(dirFile.Name) 
					+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
					+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
					+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
					+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
					+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
					+ @">" + Server.HtmlEncode(dirFile.Name) + "</a><br>";
			}
		}

		private void ProcessBinaryFile(String currDir, FMFileInfo dirFile) {
		}

		/// <summary>
		/// Checks a requested file and redirects to this page in edit mode. The path is resolved
		/// with GetFullPath, and a failure redirects with an error message. When IsWithinFileSystem
		/// returns 0 the size is checked: above 204800 bytes (200 × 1024) it redirects with an
		/// error asking the user to download instead; otherwise it stores the file as current
		/// remotely and redirects with FullPath set to the resolved path and FolderOperations=EDIT.
		/// Remote failures are caught here and the listing stays as built.
		/// </summary>
		private void DisplayTextFile(String currDir, String dirFile) {
			String currfile = null;
			
			SID.FMAction = FileManagerAction.OPTYPE_FILEEDIT;
			
			try {
				currfile = System.IO.Path.GetFullPath(currDir + dirFile);
			}
			catch (Exception e) {
				currfile = null;
				StatusBar_Message_Error = "Invalid file " + dirFile;
				Response.Redirect(
				pagename
				+"?SID=" + session
				+"&target=" + Server.UrlEncode(Request.QueryString["target"])
				+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
				+"&FolderOperations=EDIT"
				+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
				+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
				+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
				);
 				CurrentFileFolder.Text = SID.ParentDomain.DomainName + " : " + dirFile + Request.QueryString["file"];
			}
			
			if (currfile != null && mRemoteObject.IsWithinFileSystem(currfile, (string)Session["FMWebSID"]) == 0) {
				try {
					Int64 sizeval = mRemoteObject.GetSize(currfile, (string)Session["FMWebSID"]);
					if (sizeval > 204800L) { // 200KB
						StatusBar_Message_Error = "The file is too large. Please download the file by clicking on the file name !!!";
						Response.Redirect(
						pagename
						+"?SID=" + session
						+"&target=" + Server.UrlEncode(Request.QueryString["target"])
						+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
						+"&FolderOperations=EDIT"
						+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
						+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
						+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
						+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
						);
						redirectto = true;
					}
					else {
						mRemoteObject.SetFMCurrFile(session,currfile);
						Response.Redirect(
							pagename
							+"?SID=" + session
							+"&target=" + Server.UrlEncode(Request.QueryString["target"])
							+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
							+"&FolderOperations=EDIT"
							+"&FullPath=" + Server.UrlEncode(currfile)
							+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
							+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
							+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
							);
					}
					
					CurrentFileFolder.Text = SID.ParentDomain.DomainName + " : " + GetRelativePath(currDir) + dirFile + Request.QueryString["file"];
					mRemoteObject.SetFMCurrFile(session,currfile);

					try{
						SID = mRemoteObject.getSession(session);					
					} catch(Exception ex) {
						// Session timed out but not checked before by isvalidsession
						Response.Redirect("timeout.aspx");
					}
				}
				catch(Exception e)
				{
								
				}
			}
		}
		
		/// <summary>
		/// Sets the caption for a requested image: the relative directory plus the names when
		/// IsWithinFileSystem returns 0, otherwise the raw names only.
		/// </summary>
		private void DisplayImageFile(String currDir, String dirFile) {
			String currfile = null;
			try {
				currfile = System.IO.Path.GetFullPath(currDir + dirFile);
			}
			catch (Exception e) {
				currfile = null;
				CurrentFileFolder.Text = SID.ParentDomain.DomainName + " : " + dirFile + Request.QueryString["file"];
			}
			
			if (currfile != null && mRemoteObject.IsWithinFileSystem(currfile, (string)Session["FMWebSID"]) ==0) {
				CurrentFileFolder.Text = SID.ParentDomain.DomainName + " : " + GetRelativePath(currDir) + dirFile + Request.QueryString["file"];
			}
			else {
				CurrentFileFolder.Text = SID.ParentDomain.DomainName + " : " + dirFile + Request.QueryString["file"];
			}
		}

		private void DisplayBinaryFile(String currDir, String dirFile) {
		}

		/// <summary>
		/// Asks the remote service for the nearest valid directory for a path; any failure falls
		/// back to the file system root.
		/// </summary>
		private string GetValidParent(string FullName) {
			string path = null;
			
			try {
				path = mRemoteObject.GetValidParent(FullName, session);
			}
			catch(Exception e) {
				path = SID.FileSystemRoot;
			}
			return path;
		}


		/// <summary>
		/// Lists one directory into lblFiles and returns its root-relative path. The argument, a
		/// keyword or a rooted or unrooted relative path, is mapped to an absolute path, with null
		/// meaning the root. The remote service resolves that to a valid directory, and this
		/// directory is listed: drop-down, parent and current links, subfolders, then files. A
		/// failed directory read sets an error and returns early; enumeration failures become
		/// DirectoryReadingException. Finally a requested file or image is opened unless in
		/// PERMISSION mode.
		/// </summary>
		private string listDirectory(string thisDirectory)
		{
			String chkfilelink;
			String currDir;
			String fullpath = null;
			String parentpath = null;

			CurrentFileFolder.Text = "";
			lblFiles.Text = "";

			//
			// if directory is "\", then we need to display the root directory
			//
			if (thisDirectory == null)
				fullpath = SID.FileSystemRoot;
			else {
				switch (thisDirectory) {
					case "ROOT": // symbol for root folder
						fullpath = SID.FileSystemRoot;
						break;
					case "WEBFOLDER":
						fullpath = SID.WebFolder;
						break;
					case "FTPFOLDER":
						fullpath = SID.FTPFolder;
						break;
					case "WEBLOGFOLDER":
						fullpath = SID.WebLogFolder;
						break;
					case "FTPLOGFOLDER":
						fullpath = SID.FTPLogFolder;
						break;

					default:
						// Relative paths are joined to the root with one backslash between them,
						// so "www" and "\www" both become the root plus "\www".
						if (thisDirectory.StartsWith("\\"))
							fullpath = SID.FileSystemRoot + thisDirectory;
						else
							fullpath = SID.FileSystemRoot + @"\" + thisDirectory;
						break;
				}
			}


			try {
				parentpath = GetValidParent(fullpath);
			}
			catch(Exception e) {
				StatusBar_Message_Error = string.Format(_("MSGID_WVH_3B9179D0"), thisDirectory);
				parentpath = SID.FileSystemRoot;
			}

			PopulateDirNavList(GetRelativePath(parentpath));
			System.IO.DirectoryInfo dirs = null;
			try {
				dirs = mRemoteObject.GetDirectory(parentpath);
			}
			catch(Exception e) {
				StatusBar_Message_Error = string.Format(_("MSGID_WVH_1605C2DE"), GetRelativePath(parentpath));
				return GetRelativePath(parentpath);
			}

			if (Request.QueryString["file"] != null
				&& Request.QueryString["image"] != null)
				CurrentFileFolder.Text = SID.ParentDomain.DomainName + " : " + GetRelativePath(dirs.FullName) + Request.QueryString["file"];
			else
				CurrentFileFolder.Text = SID.ParentDomain.DomainName + " : " + GetRelativePath(dirs.FullName) + Request.QueryString["file"];
			

			// At the root both the parent and current entries link to "\", since there is nothing
			// above it; below the root the parent link uses the remote service's parent of the
			// listed directory.
			if (!IsSubDirectory(dirs.FullName)) {
				lblFiles.Text = lblFiles.Text + "<a methods=post href=" +pagename+"?SID="
					+session+"&target="+Server.UrlEncode("\\")+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="
					+Server.UrlEncode(Request.QueryString["FullPath"])+"&StatusBar_Message_Error="
					+"&StatusBar_Message_Warning="+"&StatusBar_Message_Succes="+ ">"+ strParentFolderIcon +""
					+ parentdirname + "</a><br>\r";
				lblFiles.Text = lblFiles.Text + "<a methods=post href=" +pagename+"?SID="
					+session+"&target="+Server.UrlEncode("\\")+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="
					+Server.UrlEncode(Request.QueryString["FullPath"])+"&StatusBar_Message_Error="
					+"&StatusBar_Message_Warning="+"&StatusBar_Message_Succes="+ ">"+ strFolderIcon +""
					+ currdirname + "</a><br>\r";
			}
			else {
				lblFiles.Text = lblFiles.Text + "<a methods=post href=" +pagename+"?SID="
					+session+"&target="+Server.UrlEncode(GetParentRelativePath(parentpath))+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="
					+Server.UrlEncode(Request.QueryString["FullPath"])+"&StatusBar_Message_Error="
					+"&StatusBar_Message_Warning="+"&StatusBar_Message_Succes="+ ">"+ strParentFolderIcon +""
					+ parentdirname + "</a><br>\r";
				lblFiles.Text = lblFiles.Text + "<a methods=post href=" +pagename+"?SID="
					+session+"&target="+Server.UrlEncode(GetRelativePath(dirs.FullName))+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])
					+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="
					+Server.UrlEncode(Request.QueryString["FullPath"])+"&StatusBar_Message_Error="
					+"&StatusBar_Message_Warning="+"&StatusBar_Message_Succes="+ ">"+ strFolderIcon +""
					+ currdirname + "</a><br>\r";
			}

			try {
				// In FOLDEROP mode with DELETE or RENAME, each subfolder row gets a checkbox whose
				// value is its relative path; continue skips the plain row so the folder is not
				// listed twice.
				foreach (FMDirectoryInfo dir in mRemoteObject.GetDirectories(dirs.FullName, session)) {
					// sets directory full name 
					currDir = GetRelativePath(dir.FullName);
					if ("DELETE" == Request.QueryString["FolderOperations"]
						|| "RENAME" == Request.QueryString["FolderOperations"]) {
						if ("FOLDEROP" == Request.QueryString["FileManagerAction"]) {
							chkfilelink = "<INPUT type=\"checkbox\" name=\"filelist\" value=\""
								+ Server.UrlEncode(currDir) + "\">";
									
							lblFiles.Text = lblFiles.Text + chkfilelink
								+ "<a methods=post href=" +pagename+"?SID="+session
								+"&target="+Server.UrlEncode(currDir)+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])
								+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="
								+Server.UrlEncode(Request.QueryString["FullPath"])+"&StatusBar_Message_Error=&StatusBar_Message_Warning=&StatusBar_Message_Succes="+ ">"+ strFolderIcon +"" + Server.HtmlEncode(dir.Name) + "</a><br>\r\n";

							continue;
						}
					}

					lblFiles.Text = lblFiles.Text + "<a methods=post href=" +pagename+"?SID="+session
						+"&target="+Server.UrlEncode(currDir)+"&FileManagerAction="+Server.UrlEncode(Request.QueryString["FileManagerAction"])
						+"&FolderOperations="+Server.UrlEncode(Request.QueryString["FolderOperations"])+"&FullPath="
						+Server.UrlEncode(Request.QueryString["FullPath"])+"&StatusBar_Message_Error=&StatusBar_Message_Warning=&StatusBar_Message_Succes="+ ">"+ strFolderIcon +"" + Server.HtmlEncode(dir.Name) + "</a><br>\r\n";

				
				}
			} catch (Exception e) {
				throw new DirectoryReadingException();
			}
				

			// Bold and size 10 apply to the whole label text, not only the file rows.
			lblFiles.Font.Bold = true;
			lblFiles.Font.Size = 10;

			try {
				foreach (FMFileInfo dirFile in mRemoteObject.GetFiles(dirs.FullName, session)) {
					// Only the five image extensions go to ProcessImageFile; every other file gets
					// the text-file row.
					switch (GetFileType(dirFile.Extension)) {
						case FileType.TEXTFILE:
							ProcessTextFile(fullpath, dirFile);
							break;
						case FileType.IMAGEFILE:
							ProcessImageFile(fullpath, dirFile);
							break;
						case FileType.BINARYFILE:
							ProcessTextFile(fullpath, dirFile);
							break;
						default:
							ProcessTextFile(fullpath, dirFile);
							break;
					}
				}
			} catch (Exception e) {
				throw new DirectoryReadingException();
			}

			// A file value opens the file through DisplayTextFile, which may redirect; the caption
			// then shows the listed directory plus the file name.
			if (Request.QueryString["file"] != null) {
				if (Request.QueryString["FileManagerAction"] != "PERMISSION") {
					DisplayTextFile(fullpath, Request.QueryString["file"]);
					CurrentFileFolder.Text = SID.ParentDomain.DomainName + " : " + GetRelativePath(dirs.FullName) + Request.QueryString["file"];
				}
			}
			else if (Request.QueryString["image"] != null) {
				if (Request.QueryString["FileManagerAction"] != "PERMISSION") {
					DisplayImageFile(fullpath, Request.QueryString["image"]);
				}
			}

			return GetRelativePath(parentpath);
		}

		/// <summary>
		/// Converts an absolute path into a path relative to the session's file system root that
		/// always starts and ends with a backslash. Separators are normalized to backslashes first.
		/// With root "D:\r", "D:\r\www" gives "\www\" and "D:\r" gives "\"; null or a path outside
		/// the root also gives "\". The prefix test is case-sensitive, so a path that differs from
		/// the root only in letter case counts as outside.
		/// </summary>
		public string GetRelativePath(string fullPath) {
			string relativePath;
			// get the file system root
			string fileSystemRoot = SID.FileSystemRoot.Replace(System.IO.Path.DirectorySeparatorChar, '\\');
			fullPath = fullPath == null ? null : fullPath.Replace(System.IO.Path.DirectorySeparatorChar, '\\');

			if (fullPath == null) // set to root
				relativePath = @"\";
			else if (fullPath.StartsWith(fileSystemRoot)) { // check whether sub-dir
				relativePath = fullPath.Substring(fileSystemRoot.Length);
				if (!relativePath.StartsWith(@"\"))
					relativePath = @"\" + relativePath;
			}
			else { // error in URL specification
				relativePath = @"\";
			}

			// if not end with backslash (root?), add the backslash
			if (!relativePath.EndsWith(@"\"))
				relativePath = relativePath + @"\";

			return relativePath;
		}

		/// <summary>
		/// Reduces a raw target value to what listDirectory accepts: one of the five folder
		/// keywords in upper case, or a backslash-rooted path. Unrooted text and any path
		/// containing "\.." or "..\" collapse to "\". Query-string values arrive decoded once, so a
		/// target that still changes under UrlDecode is kept only when Server.MapPath returns a
		/// non-empty string for it. For example, "webfolder" gives "WEBFOLDER", "www" gives "\",
		/// and "\a\..\b" gives "\".
		/// </summary>
		private string GetValidTarget(string target) {
			string dircheck = @"\";
			string filepath = "";

			if (target.ToUpper() == "WEBFOLDER" 
				|| target.ToUpper() == "FTPFOLDER" 
				|| target.ToUpper() == "WEBLOGFOLDER" 
				|| target.ToUpper() == "FTPLOGFOLDER" 
				|| target.ToUpper() == "ROOT")
				dircheck = target.ToUpper();
			else if (!(target.StartsWith(@"\"))) {
				dircheck = @"\";
			}
			else {
				string urldecode = HttpUtility.UrlDecode(target);
				if (urldecode != target) { // has some special characters and is URL encoded
					filepath = Server.MapPath(target);
					if (filepath == "")
						dircheck = @"\";
					else
						dircheck = target;
				}
				else if (target.IndexOf(@"\..\") >= 0) {
					dircheck = @"\";
				}
				else if (target.IndexOf(@"\..") >= 0) {
					dircheck = @"\";								
				}
				else if (target.IndexOf(@"..\") >= 0) {
					dircheck = @"\";
				}
				else {
					dircheck = target;
				}
			}

			return dircheck;
		}

		/// <summary>
		/// True when the path resolves to something other than the relative root "\", that is a
		/// directory below the file system root.
		/// </summary>
		private bool IsSubDirectory(string dir) {
			if (GetRelativePath(System.IO.Path.GetFullPath(dir)) != @"\")
				return true;
			return false;
		}

		/// <summary>
		/// Classifies by extension, ignoring case: ".gif", ".bmp", ".jpg", ".jpeg" and ".png" are
		/// images, and everything else, including an empty extension, is text. A null extension
		/// throws on ToLower.
		/// </summary>
		public static FileType GetFileType(string extn)
		{
			switch (extn.ToLower()) {
				// image file extensions
				case ".gif":
				case ".bmp":
				case ".jpg":
				case ".jpeg":
				case ".png":
					return FileType.IMAGEFILE;
					
				default:
					return FileType.TEXTFILE;
			}
		}

		/// <summary>
		/// Relative path of the remote parent directory; trailing backslashes are trimmed and
		/// GetRelativePath adds exactly one back. A null parent maps to the root.
		/// </summary>
		private string GetParentRelativePath(string path) {
			string parentPath = mRemoteObject.GetParent(path);

			if (parentPath != null)
				return GetRelativePath(parentPath.TrimEnd(new Char[] {'\\'}));
			
			return @"\";
		}


		
		/// <summary>
		/// Localized captions for the component title and the five folder buttons.
		/// </summary>
		public void InitL18NStrings()
		{
			componenttitle.Text = _("MSGID_WVH_3763DA16");
			RootFolder.Text = _("MSGID_WVH_3763DA20");
			FTPFolder.Text = _("MSGID_WVH_3763DA21");
			FTPLogFolder.Text = _("MSGID_WVH_3763DA22");
			WebFolder.Text = _("MSGID_WVH_3763DA23");
			WebLogFolder.Text = _("MSGID_WVH_3763DA24");
		}


		/// <summary>
		/// Redirects to this page with the chosen ancestor path as target, carrying over action,
		/// operation, FullPath and this request's status messages; GetValidTarget checks the path
		/// on arrival.
		/// </summary>
		public void DirNavList_SelectedIndexChanged(Object sender, EventArgs e)
		{
			string selecteditem = DirNavList.SelectedItem.Text;

			Response.Redirect(
				pagename
				+"?SID=" + session
				+"&target=" + Server.UrlEncode(selecteditem)
				+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
				+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
				+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
				+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
				+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
				);
		}

		/// <summary>
		/// Redirects with the ROOT keyword; the four folder buttons below work the same way with
		/// their own keywords, which LoadDisplayData maps to the session's folders.
		/// </summary>
		private void RootFolder_Click(Object sender, EventArgs e) 
		{
			string selecteditem = "ROOT";

			Response.Redirect(
				pagename
				+"?SID=" + session
				+"&target=" + Server.UrlEncode(selecteditem)
				+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
				+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
				+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
				+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
				+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
				);
		}

		private void WebFolder_Click(Object sender, EventArgs e) 
		{
			string selecteditem = "WEBFOLDER";

			Response.Redirect(
				pagename
				+"?SID=" + session
				+"&target=" + Server.UrlEncode(selecteditem)
				+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
				+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
				+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
				+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
				+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
				);
		}

		private void FTPFolder_Click(Object sender, EventArgs e) 
		{
			string selecteditem = "FTPFOLDER";	

			Response.Redirect(
				pagename
				+"?SID=" + session
				+"&target=" + Server.UrlEncode(selecteditem)
				+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
				+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
				+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
				+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
				+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
				);
			HandlePageLoad();
		}

		private void WebLogFolder_Click(Object sender, EventArgs e) 
		{
			string selecteditem = "WEBLOGFOLDER";

			Response.Redirect(
				pagename
				+"?SID=" + session
				+"&target=" + Server.UrlEncode(selecteditem)
				+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
				+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
				+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
				+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
				+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
				);
		}

		private void FTPLogFolder_Click(Object sender, EventArgs e) 
		{
			string selecteditem = "FTPLOGFOLDER";

			Response.Redirect(
				pagename
				+"?SID=" + session
				+"&target=" + Server.UrlEncode(selecteditem)
				+"&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"])
				+"&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"])
				+"&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"])
				+"&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error)
				+"&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning)
				+"&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes)
				);
			HandlePageLoad();
		}


		/// <summary>
		/// Creates a new remote service object on each call; the constructor calls it once per page
		/// instance.
		/// </summary>
		public static FileManagerRemoteInterface GetRemoteInterface()
		{
			return (new FileManagerRemoteService());
		}
	}
}
