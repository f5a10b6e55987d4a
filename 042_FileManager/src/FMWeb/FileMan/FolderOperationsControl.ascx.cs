/*
 * A toolbar control that offers upload, new file, new folder, delete, rename and edit actions, and
 * passes the results of its child controls up to the page that hosts it. Each child control raises
 * an argument-less event, which Page_Load subscribes to on every request; the matching handler
 * then raises this control's own event of the same kind, so the host only has to listen here.
 * InitializeComponent, called from OnInit, wires the six link buttons to their click handlers and
 * Load to Page_Load. Captions are looked up by message id on every load, and HandlePageLoad runs
 * only on the first, non-postback request while the control is visible.
 */
namespace Minonex.Services.FileManager
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;


	/// <summary>
	/// Summary description for FolderOperationsControl.
	/// </summary>
	public partial class FolderOperationsControl : System . Web . UI . UserControl
	{
		/// <summary>
		/// These events take no arguments, so a subscriber learns only that the action happened and
		/// must re-read any state it needs.
		/// </summary>
		public event NewFileAddedEventHandler NewFileAdded;
		public event NewDirectoryAddedEventHandler NewDirectoryAdded;
		public event FileOrFolderDeletedEventHandler FileOrFolderDeleted;
		public event FileOrFolderRenamedEventHandler FileOrFolderRenamed;

        public event NewFileUploadedEventHandler NewFileUploaded;
                
        /// <summary>
        /// Raised when the FileContents child raises FileEdited, under a different name from the
        /// child's event.
        /// </summary>
        public event FileEditedEventHandler EditFile;

        #region Controls Declaratrions
        protected System . Web . UI . WebControls . LinkButton Rename;
		protected System . Web . UI . WebControls . LinkButton Delete;
        protected System . Web . UI . WebControls . LinkButton NewFile;
		protected System . Web . UI . WebControls . LinkButton NewFolder;
        protected System . Web . UI . WebControls . LinkButton Upload;
        protected System . Web . UI . WebControls . LinkButton Edit;
        /// <summary>
        /// Child controls whose events are forwarded; they must exist before Load, because
        /// Page_Load subscribes to them without a null check.
        /// </summary>
        protected FoldersControl NewFolderControl;
        protected NewFileControl NewFileContent;
        protected DeleteControl DeleteFileFolderControl;
        protected RenameControl RenameFileFolderControl;
        protected FileUploadControl UploadControl;
        protected FileContentTextControl FileContents;
		protected System . Web . UI . WebControls . Label Folderoperation;
        #endregion

        #region I18N

        /// <summary>
        /// Returns the localized text for a message id through GlobalStrings; every caption in this
        /// control goes through it.
        /// </summary>
        public static string _ ( string str )
		{
			return LanmeFen . UI . I18N . GlobalStrings . GetString ( str );
		}
        #endregion

        /// <summary>
        /// Event subscriptions do not survive a postback, so they are added again on every load;
        /// without this, a child event raised on a postback would never reach the host.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
		{
		    // Put user code to initialize the page here
		    NewFileContent.NewFileAdded					+=	new NewFileAddedEventHandler(NewFileAdded_Handler);
		    NewFolderControl.NewDirectoryAdded					+=	new NewDirectoryAddedEventHandler(NewDirectoryAdded_Handler);
		    DeleteFileFolderControl.FileOrFolderDeleted	+=	new FileOrFolderDeletedEventHandler(FileOrFolderDeleted_Handler);
			RenameFileFolderControl.FileOrFolderRenamed	+=	new FileOrFolderRenamedEventHandler(FileOrFolderRenamed_Handler);
		    UploadControl.NewFileUploaded		+=	new NewFileUploadedEventHandler(NewFileUploaded_Handler);
		    FileContents.FileEdited				+=	new FileEditedEventHandler(FileEdited_Handler);

		    // Runs on postbacks too, so captions follow the current UI culture on every request.
		    InitL18NStrings ();

            // A hidden control or a postback skips HandlePageLoad; for example, a control hidden
            // on the first GET does not do this work even if it is shown later.
            if ((!IsPostBack) && Visible)
            {
                HandlePageLoad();
            }
						
		}

        /// <summary>
        /// The null check is needed because raising an event with no subscribers would throw a
        /// NullReferenceException; the other handlers below follow the same pattern.
        /// </summary>
        protected void FileEdited_Handler()
		{
			if ( EditFile != null )
			{
				EditFile ( ) ;		
			}
		}
		protected void NewFileAdded_Handler ()
		{
		    if ( NewFileAdded != null ) 
		    {
		        NewFileAdded ( );
		    }
		}
		
		protected void NewDirectoryAdded_Handler ()
		{

		    if (NewDirectoryAdded != null )
		    {
		        NewDirectoryAdded ( );
		    }
		}


		protected void FileOrFolderDeleted_Handler ()
		{
		    if ( FileOrFolderDeleted != null )
		    {
		        FileOrFolderDeleted ( );
		    }
		}
		
		protected void FileOrFolderRenamed_Handler ()
		{
		    if ( FileOrFolderRenamed != null )
		    {
		        FileOrFolderRenamed ( );
		    }
		}
		protected void NewFileUploaded_Handler ()
		{
		    if ( NewFileUploaded != null )
		    {
		        NewFileUploaded ( );
		    }
		}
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
			// InitializeComponent runs before base.OnInit, so the Load handler is attached before
			// the Load event fires.
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
		    this . Upload . Click += new EventHandler ( this . Upload_Click );
		    this . NewFile . Click += new EventHandler ( this . NewFile_Click );
		    this . NewFolder . Click += new EventHandler ( this . NewFolder_Click );
		    this . Delete . Click += new EventHandler ( this . Delete_Click );
		    this . Rename . Click += new EventHandler ( this . Rename_Click );
		    this . Edit . Click += new EventHandler ( this . Edit_Click );
		    this . Load += new System . EventHandler ( this . Page_Load );
		}
		#endregion

        /// <summary>
        /// Assigns each caption from its message id by way of _.
        /// </summary>
        public void InitL18NStrings ()
        {
            Folderoperation . Text = _("MSGID_WVH_3763DA14");
		    Upload . Text = _("MSGID_WVH_3763DA25");
		    NewFile . Text = _("MSGID_WVH_3763DA26");
		    NewFolder . Text = _("MSGID_WVH_3763DA27");
		    Delete . Text = _("MSGID_WVH_3763DA29");
		    Rename . Text = _("MSGID_WVH_3763DA30");
		    Edit . Text = _("MSGID_WVH_3763DA31");
        }

        protected string StatusBar_Message_Error = null;
		protected string StatusBar_Message_Warning = null;
		protected string StatusBar_Message_Succes = null;
	}
}
