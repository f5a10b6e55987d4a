/*
 * Provides a toolbar with two link buttons that send the browser back to FileManager.aspx with
 * FileManagerAction set to FOLDEROP or PERMISSION. On load it sets the localized button captions,
 * removes FMWebError from the session and reads the session ID from FMWebSID into a field. Each
 * click handler then builds its redirect URL from that field, the current directory and the
 * incoming FolderOperations and FullPath query values. The current directory comes from the
 * hosting FMWeb page's SID state, falling back to the target query parameter and then to a
 * backslash.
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
using System.Net.Sockets;
using System.Text;


/////////////////////////////////////////////////////////////////////////////
//	Description
//		GlobalToolBar UI Page.
//
/////////////////////////////////////////////////////////////////////////////
namespace Minonex.Services.FileManager
{
	/// <summary>
	///this Class accepts the actions from the GlobalToolBar	
	///	1.	Opening the folder operations for the current folder
	///	2.	Opening the permissions for the current folder
	///
	/// </summary>
	public class GlobalToolBar : System.Web.UI.UserControl
	{


		/// <summary>
		/// Filled in Page_Load and written into every redirect URL as it stands; it stays null if
		/// reading the session throws, and a null concatenates as an empty value.
		/// </summary>
		private String session = null;
		public String helpfilename="wvh_file_manager_overview_page.htm";
	

		protected System.Web.UI.WebControls.LinkButton FolderOperations;
		
		protected System.Web.UI.WebControls.LinkButton Permissions;

		/// <summary>
		/// These messages are appended to the redirect query string. Only the error message is ever
		/// set here, when the session read fails, so the warning and success values go out empty.
		/// </summary>
		protected String StatusBar_Message_Error = null;
		protected String StatusBar_Message_Warning = null;
		protected String StatusBar_Message_Succes = null;
		
		private void CheckSID()
		{
		}

		/// <summary>
		/// Looks up the localized text for a message ID in the global string table.
		/// </summary>
		public static string _(String str)
		{

			return (LanmeFen.UI.I18N.GlobalStrings.GetString(str));

		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			InitL18NStrings();
			this.Context.Session.Remove("FMWebError");
			try
			{
				session = ((String)Session["FMWebSID"]);
			}
			catch (Exception )
			{
				StatusBar_Message_Error= _("MSGID_WVH_E4BA1CE");		
			}
			FolderOperations.Enabled = true;
			Permissions.Enabled = true;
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
			this.FolderOperations.Click += new System.EventHandler(this.FolderOperations_Click);
			this.Permissions.Click += new System.EventHandler(this.Permissions_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
	
		private void Permissions_Click(object sender, System.EventArgs e)
		{
			string currDir = GetCurrentDirectory();	
			// Only currDir passes through Server.UrlEncode; FolderOperations, FullPath and the
			// status messages are appended exactly as they are.
			Response.Redirect("FileManager.aspx?SID=" + session+"&target="+ Server.UrlEncode(currDir)+"&FileManagerAction=PERMISSION&FolderOperations="+Request.QueryString["FolderOperations"]+"&FullPath="+Request.QueryString["FullPath"]+"&StatusBar_Message_Error="+StatusBar_Message_Error+"&StatusBar_Message_Warning="+StatusBar_Message_Warning+"&StatusBar_Message_Succes="+StatusBar_Message_Succes+"");
		}

		private void FolderOperations_Click(object sender, System.EventArgs e)
		{
			string currDir = GetCurrentDirectory();	
			Response.Redirect("FileManager.aspx?SID=" + session+"&target="+ Server.UrlEncode(currDir)+"&FileManagerAction=FOLDEROP&FolderOperations="+Request.QueryString["FolderOperations"]+"&FullPath="+Request.QueryString["FullPath"]+"&StatusBar_Message_Error="+StatusBar_Message_Error+"&StatusBar_Message_Warning="+StatusBar_Message_Warning+"&StatusBar_Message_Succes="+StatusBar_Message_Succes+"");
		}

		private string GetCurrentDirectory()
		{
			string currDir=null;
			// Only an empty FMCurrDir falls back to the query string: with FMCurrDir "" and no
			// target parameter, the result is "\\".
			if( ((FMWeb)this.Page).SID.FMCurrDir=="")
			{
				if(Request.QueryString["target"]!=null)
				{
					currDir = Request.QueryString["target"].ToString();
				}
				else 
				{
					currDir="\\";
				}
			}
			else
			{
				currDir =  ((FMWeb)this.Page).SID.FMCurrDir;
			}
			return currDir;
		}

		public void InitL18NStrings()
		{

			// Called from Page_Load, so the captions are set before any click handler runs.
			FolderOperations.Text=  _("MSGID_WVH_3763DA14");
			Permissions.Text = _("MSGID_WVH_3763DA19");
		}

	}
}
