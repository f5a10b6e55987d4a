/*
 * Builds a table of organization users showing read, write, execute and full-control flags for a
 * file or folder, and writes edited flags back through a remote file manager interface.
 * PopulateTable gets the remote object, resolves the path from the hosting FMWeb page's
 * CurrentFileFolder label, asks for the user list and one access entry per user, and stores the
 * row count in view state. On Apply, ApplyPermissions pairs the user names kept in view state with
 * checkbox states matched by ID prefix and sends one setACE per row, after which the table is
 * rebuilt.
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
//		Permissin Setting For Files and Folders UI Page.
//
/////////////////////////////////////////////////////////////////////////////
namespace Minonex.Services.FileManager
{
	/// <summary>
	///this Class shows and applies the permissions of the organization users
	///on the current file or folder
	///
	/// </summary>
	public partial class PermissionTableControl : System.Web.UI.UserControl
	{
		/// <summary>
		/// Set by CreateRemoteObject; if FMWeb.GetRemoteInterface throws, it is left unset and an
		/// error message is stored instead.
		/// </summary>
		private FileManagerRemoteInterface mRemoteObject;

		protected System.Web.UI.WebControls.Panel ACLPanel;

		protected System.Web.UI.WebControls.Button Apply;

		protected System.Web.UI.WebControls.Label lable;
		protected System.Web.UI.WebControls.Label Permissionstitle;
		protected System.Web.UI.WebControls.Label OrganizationUsers1;
		protected System.Web.UI.WebControls.Label Read1;
		protected System.Web.UI.WebControls.Label Write1;
		protected System.Web.UI.WebControls.Label Execute1;
		protected System.Web.UI.WebControls.Label FullControl1;

		/// <summary>
		/// Reset to zero at the start of PopulateTable and copied into NumberOfRows at its end.
		/// </summary>
		private int rowCount;

		private void CreateRemoteObject()
		{
			try
			{
				mRemoteObject = FMWeb.GetRemoteInterface();
			}
			catch (Exception )
			{
				StatusBar_Message_Error= _("MSGID_WVH_2AB3DD48");				
			}

		}

		protected String StatusBar_Message_Error = null;
		protected String StatusBar_Message_Warning = null;
		protected String StatusBar_Message_Succes = null;

		public static string _(String str)
		{

			return (LanmeFen.UI.I18N.GlobalStrings.GetString(str));

		}

		/// <summary>
		/// Creates four checkboxes per stored row, IDs made from the prefixes aclr, aclw, aclx and
		/// aclf plus the row index, so row 2 gives aclr2, aclw2, aclx2 and aclf2; these are the
		/// prefixes ApplyPermissions matches on.
		/// </summary>
		private void CreateControls()
		{
			int rows = NumberOfRows;
			for(int i=0; i<rows; i++)
			{
				CheckBox promoted = new CheckBox();
				promoted.ID = "aclr" + i.ToString();
				ACLPanel.Controls.Add(promoted);

				CheckBox releasable = new CheckBox();
				releasable.ID = "aclw" + i.ToString();
				ACLPanel.Controls.Add(releasable);

				CheckBox rteasuremetrsts = new CheckBox();
				rteasuremetrsts.ID = "aclx" + i.ToString();
				ACLPanel.Controls.Add(rteasuremetrsts);

				CheckBox gettestresults = new CheckBox();
				gettestresults.ID = "aclf" + i.ToString();
				ACLPanel.Controls.Add(gettestresults);
			}
		}

		/// <summary>
		/// Kept in view state under FMNumRows so the count survives a postback; the getter unboxes
		/// directly, so a value must have been stored first.
		/// </summary>
		protected int NumberOfRows
		{
			get {return (int)ViewState["FMNumRows"];}
			set {ViewState["FMNumRows"] = value;}
		}


		/// <summary>
		/// Uses the page's current file when one is set, otherwise the session's FileSystemRoot
		/// joined with the current directory; any exception gives null.
		/// </summary>
		private string GetTarget()
		{
			string target=null;
			string currDir =null;
			string currFile=null;
			string strSid = (string)Session["FMWebSID"];
			try
			{
				currDir= ((FMWeb)this.Page).SID.FMCurrDir;
				currFile= ((FMWeb)this.Page).SID.FMCurrFile;
				if(currFile==null || currFile=="")
				{
					target =Path.GetFullPath(mRemoteObject.getSession(strSid).FileSystemRoot+currDir);				
				}
				else
				{
					target =Path.GetFullPath(currFile);
				}
			}
			catch(Exception )
			{

			}
			
			return target;
		}

		private string GetFileFolderPath()
		{
			string path=null;
			string basePath=null;
			string strSid = (string)Session["FMWebSID"];
			try
			{
				string Base = ((FMWeb)this.Page).CurrentFileFolder.Text;
				// Keeps everything after the first colon, or the whole text when there is none
				// because IndexOf returns -1. The case labels carry the leading space, so a
				// caption ending in ": webfolder" in any case maps to the web folder.
				basePath = Base.Substring((Base.IndexOf(':')+1));
				switch (basePath.ToUpper())
				{
					case " WEBFOLDER":
						basePath = ((FMWeb)this.Page).GetRelativePath(((FMWeb)this.Page).SID.WebFolder);
						break;
					case " FTPFOLDER":
						basePath = ((FMWeb)this.Page).GetRelativePath(((FMWeb)this.Page).SID.FTPFolder);
						break;
					case " WEBLOGFOLDER":
						basePath = ((FMWeb)this.Page).GetRelativePath(((FMWeb)this.Page).SID.WebLogFolder);
						break;
					case " FTPLOGFOLDER":
						basePath = ((FMWeb)this.Page).GetRelativePath(((FMWeb)this.Page).SID.FTPLogFolder);
						break;
					case " ROOT":
						basePath = "\\";
						break;
				}
				// Text matching no case is used as a relative path once its leading space is
				// trimmed; the result is resolved under the remote session's FileSystemRoot, and
				// any exception leaves path null.
				path =Path.GetFullPath(mRemoteObject.getSession(strSid).FileSystemRoot+basePath.TrimStart());
			}
			catch(Exception )
			{

			}
			
			return path;
		}


		private void PopulateTable()
		{
			string strSid = null;
			string target=null;
			rowCount = 0;
			

			CreateRemoteObject();
			try
			{
				strSid = (string)Session["FMWebSID"];
			}
			catch(Exception )
			{

			}
			
			target = GetFileFolderPath();

			// Clearing first keeps rows from being duplicated when the table is rebuilt after
			// Apply.
			ACLPanel.Controls.Clear();
			
			ACLPanel.Controls.Add(new LiteralControl("<Table style=\"WIDTH: 100%;\"  valign=\"top\">"));

			try
			{
				// A null user list is turned into an exception so it takes the same error route as
				// a failing remote call.
				string[]  orgUsers= mRemoteObject.getOrgUsers(strSid);
				if (orgUsers!=null)
				{
					foreach (string orgUser in orgUsers) 
					{
						AddRow(mRemoteObject.getACE(orgUser, getDisplayName(orgUser),false, target,strSid));
					}
				}
				else
				{
					throw new Exception(_("MSGID_WVH_994A353"));
				}
			}
			catch (Exception e)
			{
				AddErrorRow(e.Message);
			}
			ACLPanel.Controls.Add(new LiteralControl("</Table>"));
			NumberOfRows = rowCount;
		}

		/// <summary>
		/// Reads the local machine account's description property. An empty description returns the
		/// user name up to '@', so "user1@org" gives "user1"; otherwise it returns the description
		/// up to its first ':'.
		/// </summary>
		private string getDisplayName(String userName)
		{
			DirectoryEntry localComputer=null;
			DirectoryEntry user = null;
			
			localComputer = new DirectoryEntry("WinNT://.,computer");
			user = localComputer.Children.Find(userName,"user");
			PropertyValueCollection IADsDisplayName = user.Properties["description"];
			string description =(string) IADsDisplayName[0];
			string[] displayName;
			if (description=="")
			{
				displayName = userName.Split('@');
			}
			else
			{
				displayName = description.Split(':');
			}
			return displayName[0];
		}


		private void AddErrorRow(string message)
		{
		}

		private void AddRow(FMACEStruct ACE)
		{
  			AddRow(ACE.TrusteeUserName, ACE.TrusteeDisplayName, ACE.Read,ACE.Write, ACE.Execute, ACE.FullControl);
		}

		/// <summary>
		/// Applies one flag to all four permissions and reuses the name as display name.
		/// </summary>
		private void AddRow(string name, bool rwxf)
		{
			AddRow(name, name, rwxf,rwxf, rwxf, rwxf);
 		}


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
			this.Apply.Click += new System.EventHandler(this.Apply_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Placing the new Permission set to the User Controls		
		/// </summary>
		private void ApplyPermissions()
		{
            
			// All arrays are sized from NumberOfRows, so row i pairs the user name stored as
			// acluser i with the i-th checkbox of each prefix.
			bool[] read = new bool[NumberOfRows];
			bool[] write = new bool[NumberOfRows];
			bool[] execute = new bool[NumberOfRows];
			bool[] fullControl = new bool[NumberOfRows];	
			string[] userNames = new string[NumberOfRows];

			int i;
			string tempName;
			for (i=0; i<NumberOfRows; i++)
			{
				tempName = "acluser" + i.ToString();
				userNames[i] = (string)ViewState[tempName];
				// Each name is removed from view state as it is read; Apply_Click rebuilds the
				// table right after.
				ViewState.Remove(tempName);
			}
			int j=0;

			// Each of the four passes fills one array in panel order, so the j-th checkbox with a
			// given prefix lands in row j.
			foreach (Control c in ACLPanel.Controls)
			{
				if (c.ID.StartsWith("aclr")) 
				{
					read[j++] = ((CheckBox) c).Checked;
				}
			}
			j=0;
			foreach (Control c in ACLPanel.Controls)
			{
				if (c.ID.StartsWith("aclw")) 
				{
					write[j++] = ((CheckBox) c).Checked;
				}
			}
			j=0;
			foreach (Control c in ACLPanel.Controls)
			{
				if (c.ID.StartsWith("aclx")) 
				{
					execute[j++] = ((CheckBox) c).Checked;
				}
			}
			j=0;
			foreach (Control c in ACLPanel.Controls)
			{
				if (c.ID.StartsWith("aclf")) 
				{
					fullControl[j++] = ((CheckBox) c).Checked;
				}
			}
			
			for(i=0; i<NumberOfRows; i++)
			{
				// Rows whose user name starts with the organization admin name are skipped,
				// leaving that account's entry unchanged.
				if(userNames[i].StartsWith(((FMWeb)this.Page).SID.OrgAdmin))
				{
					continue;
				}
				FMACEStruct ace = new FMACEStruct(userNames[i], read[i], write[i], execute[i], fullControl[i]);
				string strSid = (string)Session["FMWebSID"];

				// The target path is recomputed for each row from the page's current caption.
				mRemoteObject.setACE(ace,true,GetFileFolderPath(),strSid);
			}
		}


		
		/// <summary>
		/// Permissions are written before PopulateTable, so the rebuilt table reads back the
		/// entries just set.
		/// </summary>
		private void Apply_Click(object sender, System.EventArgs e)
		{
			CreateRemoteObject();

			ApplyPermissions();
				
			PopulateTable();
		}
  		
		public void InitL18NStrings ()
		{
			Permissionstitle.Text = _("MSGID_WVH_3763DA19");
			lable.Text= _("MSGID_WVH_3763DA37");
			OrganizationUsers1.Text=  _("MSGID_WVH_3763DA32");
			Read1.Text=  _("MSGID_WVH_3763DA33");
			Write1.Text=  _("MSGID_WVH_3763DA34");
			Execute1.Text=  _("MSGID_WVH_3763DA35");
			FullControl1.Text= _("MSGID_WVH_3763DA36");		
		}
}
}
