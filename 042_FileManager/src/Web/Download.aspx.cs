/*
 * Streams a file to the browser as a download. Page_Load looks up the session named by the SID
 * query value through the remote interface, builds the file's full path and sets status. Render
 * then either copies the file to the response in chunks or writes a short HTML error.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using Minonex.Remoting.FileManager;


namespace Minonex.Services.FileManager
{
	/// <summary>
	/// Summary description for Download.
	/// </summary>
	public class Download : System.Web.UI.Page
	{
		/// <summary>
		/// These fields are filled in Page_Load and read again in Render during the same request.
		/// </summary>
		private FileManagerRemoteInterface mRO = null;
		private string session = null;
		private FMSessionStruct SID;
		private bool status;
		private string fullPath;

		public Download()
		{
		}
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{

				session = Request.QueryString["SID"];
				string file = Request.QueryString["file"];
				try
				{
					if(session != null && file != null)
					{
						mRO = FMWeb.GetRemoteInterface();
						try
						{
							SID = mRO.getSession(session);
						}
						catch (Exception) 
						{
							Response.Redirect("timeout.aspx");
						}
					}
					// The path is the session's root, then its current directory, then the
					// requested file name. Any exception raised here is caught below and sets
					// status to false, so Render writes the error page.
					fullPath = Path.GetFullPath(SID.FileSystemRoot + "\\" + SID.FMCurrDir + "\\" + file);
					status = true;
				}
				catch(Exception)
				{
					status = false;
				}
			}
		}
		/// <summary>
		/// The response is cleared and base.Render is never called, so no page markup is sent, only
		/// the file bytes or the error HTML.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			Response.ClearContent();
			Response.ClearHeaders();
			if (status == true)
			{
				Response.ContentType = "application/octet-stream";
				string temp = "attachment; filename=" + Request.QueryString["file"];
				Response.AddHeader( "Content-Disposition", temp );
				int bufferSize = 65536;
				long offset = 0;
				byte[] data;
				// The loop stops when a read returns fewer than 65536 bytes. If each read returns
				// up to that many bytes from offset, a 150000-byte file is read as 65536, 65536,
				// then 18928.
				do
				{
					data = mRO.ReadBytesFromFile(fullPath,session,offset,bufferSize);
					offset = offset + data.Length;
					Response.BinaryWrite (data);
				}
				while (data.Length >= bufferSize);
			}
			else
			{
				Response.ContentType = "text/html";
				string errorstr = _("MSGID_WVH_2F07AC2E");
                Response.Write("<html><body>" + errorstr + "</html></body>");
			}
		}

        /// <summary>
        /// This returns its argument unchanged, so the error text shown is the message id itself.
        /// </summary>
        public static string _(string str)
        {
            return str;
        }
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
