/*
 * Implements a user control that uploads up to five posted files, each saved under a name typed
 * next to its file input, into the user's current folder on the remote file manager. The Save
 * button's click runs SaveFile, which checks each slot, resolves the target path through
 * GetTargetFileName and writes the bytes through WriteToFile. Problems and successes are gathered
 * into status strings. Afterwards the control raises NewFileUploaded, refreshes the session and
 * redirects back to the hosting page, passing those strings in the query string. The constructor
 * loads the size limit from the remote service before any click is handled.
 */
namespace Minonex.Services.FileManager
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Minonex.Remoting.FileManager;
    /// <summary>
    /// Summary description for FileUploadControl.
    /// </summary>
	public class FileUploadControl : System . Web . UI . UserControl
	{
		/// <summary>
		/// Raised once per Save click after all five slots are processed, whether or not any file
		/// was written.
		/// </summary>
		public event Minonex . Services . FileManager . NewFileUploadedEventHandler NewFileUploaded;
		protected System . Web . UI . HtmlControls . HtmlInputFile filename1;
		protected System . Web . UI . HtmlControls . HtmlInputFile filename2;
		protected System . Web . UI . HtmlControls . HtmlInputFile filename3;
		protected System . Web . UI . HtmlControls . HtmlInputFile filename4;
		protected System . Web . UI . HtmlControls . HtmlInputFile filename5;
		protected System . Web . UI . HtmlControls . HtmlInputText savename1;
		protected System . Web . UI . HtmlControls . HtmlInputText savename2;
		protected System . Web . UI . HtmlControls . HtmlInputText savename3;
		protected System . Web . UI . HtmlControls . HtmlInputText savename4;
		protected System . Web . UI . HtmlControls . HtmlInputText savename5;
		protected System . Web . UI . WebControls . Button Save;
		protected System . Web . UI . WebControls . Label Status1;
		protected System . Web . UI . WebControls . Label Status2;
		protected System . Web . UI . WebControls . Label Status3;
		protected System . Web . UI . WebControls . Label Status4;
		protected System . Web . UI . WebControls . Label Status5;
		protected System . Web . UI . WebControls . Label Filetobeuploadedtitle;
		protected System . Web . UI . WebControls . Label saveastitle1;
		/// <summary>
		/// Obtained in the constructor and used for the size limit, session lookups and the actual
		/// writes.
		/// </summary>
		private Minonex . Remoting . FileManager . FileManagerRemoteInterface mRemoteObject;

		/// <summary>
		/// Refreshed by GetTargetFileName on each resolved slot; its FileSystemRoot is the physical
		/// prefix of every target path.
		/// </summary>
		private Minonex . Remoting . FileManager . FMSessionStruct SID;

		/// <summary>
		/// Upper bound in bytes for one posted file. If the constructor's remote call fails it
		/// stays 0, so WriteToFile returns -2 for every non-empty file.
		/// </summary>
		private int MaxFileSize;

		/// <summary>
		/// Looks a message key or literal text up in the shared string table; every user-facing
		/// text here passes through it.
		/// </summary>
		public static string _ ( string str )
		{
			return LanmeFen . UI . I18N . GlobalStrings . GetString ( str );
		}

		private void Page_Load ( object sender , System . EventArgs e )
		{
			// Put user code to initialize the page here			 
			InitL18NStrings ( );
		}
		#region Web Form Designer generated code
		/// <summary>
		/// OnInit handles the Init event.
		///		Put your initialization code in this method.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit ( EventArgs e )
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent ( );
			base . OnInit ( e ) ;
		}

		private void InitializeComponent ( )
		{ 
			this . Save . Click += new System . EventHandler ( this . Save_Click );
			this . Load += new System . EventHandler ( this . Page_Load );
		}
		#endregion
		/// <summary>
		/// Status strings built by SaveFile and sent URL-encoded in the redirect; null means
		/// nothing to report for that kind.
		/// </summary>
		protected string StatusBar_Code = "NULL";
		protected string StatusBar_Message_Error = null;
		protected string StatusBar_Message_Warning = null;
		protected string StatusBar_Message_Succes = null;

		/// <summary>
		/// A failure here is not rethrown; it only leaves an error text, which SaveFile clears at
		/// its start.
		/// </summary>
		public FileUploadControl ( )
		{
			try
			{
				mRemoteObject = FMWeb . GetRemoteInterface ( );
				MaxFileSize = mRemoteObject . GetMaximumAllowedSize ( );
			}
			catch ( System . Exception )
			{
				StatusBar_Message_Error = _ ( "MSGID_WVH_201CC8CC" );
			}
		}


		/// <summary>
		/// Save_Click event handler on Save button's click
		/// </summary>
		private void Save_Click ( object sender , System . EventArgs e )
		{
			// Save the posted file to the specified location
			SaveFile ( );
		}

		/// <summary>
		/// Writes the file to the file system using the requested basefilename.
		/// </summary>
		private void SaveFile ( )
		{
			// Pairs each file input with its save-name box by index, so slot i uses filename[i]
			// and savename[i].
			System . Web . UI . HtmlControls . HtmlInputFile [ ] filename = new HtmlInputFile [ 5 ] ;
			System . Web . UI . HtmlControls . HtmlInputText [ ] savename = new HtmlInputText [ 5 ] ;
			filename [ 0 ] = filename1 ;
			savename [ 0 ] = savename1 ;
			filename [ 1 ] = filename2 ;
			savename [ 1 ] = savename2 ;
			filename [ 2 ] = filename3 ;
			savename [ 2 ] = savename3 ;
			filename [ 3 ] = filename4 ;
			savename [ 3 ] = savename4 ;
			filename [ 4 ] = filename5 ;
			savename [ 4 ] = savename5 ;

			string targetFilename = null;
			string errMesg = null;

			StatusBar_Message_Error = null;
			StatusBar_Message_Warning = null;
			StatusBar_Message_Succes = null;

			// Counts slots with no posted file; only when all five are empty does the "nothing
			// selected" error replace the collected errors.
			int emptyCount = 0;
			for( int i = 0 ; i < 5 ; i ++ )
			{
				targetFilename = null;
				errMesg = null;

				// A slot counts as used only when the browser sent a file with a non-empty client
				// file name.
				if( filename[i].PostedFile != null && "" != filename[i].PostedFile.FileName )
				{
					string inputFilename;
					// A used slot with no save name is an error, and the file is not written.
					if( savename[i] == null || "" == savename[i].Value )
					{
						errMesg = _("MSGID_WVH_310DF41E");
					}
					else if( savename[i].Value.Length > 256 )
					{
						// Names longer than 256 characters are rejected before any path is built.
						errMesg = _("MSGID_WVH_1516E080");
					}
					else
					{
						// Get the name of the file name from the text box
						inputFilename = savename[i].Value.Trim ( ) ;

						// Try to create an absolute path relative to the current domain.
						try
						{
							// Throws when no current folder is set or the path cannot be resolved;
							// the outer catch turns either case into the generic error.
							targetFilename = GetTargetFileName ( inputFilename ) ;

							// If exists, then show an error message
							if ( System . IO . File . Exists ( targetFilename ) )
							{
								// Existing files and folders are never overwritten; the slot
								// reports the name as the user typed it.
								errMesg = String.Format ( _("File \"{0}\" exists.") , inputFilename ) ;
							}
							else if ( System . IO . Directory . Exists ( targetFilename ) ) 
							{
								errMesg = String . Format ( _("Folder \"{0}\" exists.") , inputFilename ) ; 
							}
							else
							{
								// This is the new file create it.
								try 
								{
									// WriteToFile returns 0 on success, -1 for an empty upload and
									// -2 when the file exceeds MaxFileSize.
									int returncode = WriteToFile ( targetFilename , filename[i].PostedFile ) ;

									if (returncode == -1)
										errMesg = _("MSGID_WVH_DC673F3");
									else if (returncode == -2)
									{
										string message = _("MSGID_WVH_3859B894");
										// Integer division to kilobytes for the message, e.g.
										// 2,097,152 bytes gives 2048.
										int kBMaxFileSize = MaxFileSize / 1024;
										errMesg = String.Format(message, kBMaxFileSize.ToString());                                        
									}
								}
								catch ( Minonex . Remoting . FileManager . QuotaExceededException qe )
								{
									// The text is filled with the quota, the used amount from the
									// exception and the posted length of this file.
									string message = _("MSGID_WVH_3B7B96FA");
									string kBquotavalue = qe . quotavalue . ToString ( ) ;
									string kBusedvalue = qe . usedvalue . ToString ( ) ;
									int kBsize = filename [ i ] . PostedFile . ContentLength ;
									errMesg = string . Format ( message , kBquotavalue , kBusedvalue , kBsize . ToString ( ) ) ;
								}
								catch ( System . Exception )
								{
									errMesg = _("MSGID_WVH_31E9BEE");
								}
							}
						}
						catch ( System . Exception )
						{
							errMesg = _("MSGID_WVH_31E9BEE");
						}					
					}

					if(errMesg != null)
					{
						// Errors are appended with the 1-based slot number, so errors for slots 2
						// and 4 read "2 … 4 … " in one string.
						StatusBar_Message_Error = string.Format(_("{0}{1} {2} "), StatusBar_Message_Error,(i+1).ToString(), errMesg);
					}
					else
					{
						// A success entry is appended with the slot number, the save name and the
						// size as formatted by GetFileSize.
						StatusBar_Message_Succes = StatusBar_Message_Succes + " (" + (i+1) + ") " + savename[i].Value.ToString() + " of size " + GetFileSize(filename[i].PostedFile.ContentLength) + " successfully uploaded";                                         
					}
				}
				else
				{
					emptyCount++;
				}

				// Checked on each pass but true only on the last one, when every slot was empty.
				if(emptyCount == 5)
				{
					StatusBar_Message_Error = _("MSGID_WVH_1555BDC1");
				}

				// Clear out all the file names.
				savename[i].Value="";
			}
			// Listeners are notified before the redirect, because Response.Redirect with one
			// argument ends the request.
			OnNewFileUploaded();			
			try
			{
				// Only checks that the session still exists; any failure sends the user to the
				// timeout page.
				mRemoteObject.getSession((string)Session["FMWebSID"]);
			}
			catch ( System . Exception )
			{
				Response.Redirect ( "timeout.aspx" ) ;
			}
			// The redirect returns to the current folder and carries the incoming query values and
			// the three status messages.
			string target = ((FMWeb) Page).SID.FMCurrDir;
			// Finally redirect back to the filemanager page to show 
			// that an upload has occured.
			Response.Redirect (((FMWeb)Page).pagename + "?SID=" + ((FMWeb)Page).session + "&target=" + Server.UrlEncode(target) + "&FileManagerAction=" + Server.UrlEncode(Request.QueryString["FileManagerAction"]) + "&FolderOperations=" + Server.UrlEncode(Request.QueryString["FolderOperations"]) + "&FullPath=" + Server.UrlEncode(Request.QueryString["FullPath"]) + "&StatusBar_Code=&StatusBar_Message_Error=" + Server.UrlEncode(StatusBar_Message_Error) + "&StatusBar_Message_Warning=" + Server.UrlEncode(StatusBar_Message_Warning) + "&StatusBar_Message_Succes=" + Server.UrlEncode(StatusBar_Message_Succes) );
		}

		protected virtual void OnNewFileUploaded()
		{
			if(NewFileUploaded != null)
				NewFileUploaded();
		}

		public void InitL18NStrings()
		{
			Save.Text = _("MSGID_WVH_D88851D");
		}
		/// <summary>
		/// Formats a byte count with binary units and at most two decimals, truncated rather than
		/// rounded. For example, 500 gives "500 Bytes", 1536 gives "1.5" and then "1.5 KB", and
		/// 1500 gives 1.46484375, cut after two decimals to "1.46 KB".
		/// </summary>
		private string GetFileSize(int size)
		{
			string retString = null;
			if(size < 1024)
				retString = size.ToString() + " Bytes";
			else if(size < 1024 * 1024)
			{
				double kBsize = ((double) size) / 1024;
                
				string kBsizeString = kBsize.ToString();
				int index;
				index = kBsizeString.IndexOf('.');
				if ( index != -1 )
				{
					// Exactly one digit after the point is kept whole; otherwise Substring keeps
					// the point plus two digits (index + 3 characters).
					if ( (kBsizeString.Length - (index+1)) == 1)
						retString = kBsizeString + " KB";
					else
						retString = kBsizeString.Substring(0, (index + 2 + 1)) + " KB";
				}
				else 
					retString = kBsizeString + " KB";            
			}
			else if(size < 1024 * 1024 * 1024)
			{
				// Same truncation as the KB branch for sizes from 1 MB up to under 1 GB.
				double mBsize = ((double) size ) / (1024 * 1024);

				string mBsizeString = mBsize.ToString();
				int index;
				index = mBsizeString.IndexOf('.');
				if ( index != -1 )
				{
					if ( (mBsizeString.Length - (index+1)) == 1)
						retString = mBsizeString + " MB";
					else
						retString = mBsizeString.Substring(0, (index + 2 + 1)) + " MB"; 
				}
				else
					retString = mBsizeString + " MB";            
			}
			else
			{
				// Reached only for sizes of at least 1 GB, which int allows up to about 2 GB.
				double gBsize = ((double) size ) / (1024 * 1024 * 1024);

				String gBsizeString = gBsize.ToString();
				int index;
				index = gBsizeString.IndexOf('.');
				if ( index != -1 )
				{
					if ( (gBsizeString.Length - (index+1)) == 1) 
						retString = gBsizeString + " GB";
					else 
						retString = gBsizeString.Substring(0, (index + 2 + 1)) + " GB";
				}
				else
					retString = gBsizeString + " GB";
			}
			return retString;
		}

		/// <summary>
		/// Builds the physical path as session root + current virtual folder + name by plain
		/// concatenation, then normalizes it with Path.GetFullPath.
		/// </summary>
		private string GetTargetFileName(string f)
		{
			string targfileName = ""; 
			// The current folder comes from the hosting page's session snapshot, not from the
			// refreshed SID below.
			string virtualTarget = ((FMWeb) Page).SID.FMCurrDir;
			if ( virtualTarget == null || "" == virtualTarget )
			{
				throw new System.Exception(_("MSGID_WVH_6D32941"));
			}

			try
			{
				try
				{
					SID = mRemoteObject.getSession((string)Session["FMWebSID"]);
				}
				catch ( System . Exception )
				{
					Response.Redirect ( "timeout.aspx" ) ;
				}
				// Any error from GetFullPath, such as invalid characters, is rethrown as an
				// exception whose message names the file.
				targfileName = System . IO . Path . GetFullPath ( SID . FileSystemRoot + virtualTarget + f ) ;
			}
			catch ( System . Exception )
			{
				throw new System . Exception ( String . Format ( _("MSGID_WVH_186E4BF7") , f ) ) ;
			}

			return targfileName;
		}

		/// <summary>
		/// The buffer is sized from ContentLength before any checks; an allocation failure becomes
		/// an exception caught in SaveFile.
		/// </summary>
		private int WriteToFile(string fName, System.Web.HttpPostedFile postedFile)
		{
			byte [] fileContents;
			try
			{
				fileContents = new byte[postedFile.ContentLength];
			}
			catch(System.Exception)
			{
				throw new System.Exception(_("MSGID_WVH_693D4CA"));
			}

			// Empty uploads are rejected before the size test.
			if(postedFile.ContentLength <= 0)
				return -1;

			// A file exactly MaxFileSize bytes long is accepted.
			if(postedFile.ContentLength <= MaxFileSize)
			{
				postedFile.InputStream.Read(fileContents, 0, postedFile.ContentLength);
				mRemoteObject.WriteByteArrayToFile(fName, fileContents, (string)Session["FMWebSID"]);
			}
			else
				return -2;
			return 0;
		}



	}
}
