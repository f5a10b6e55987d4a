/*
 * Shows a form for creating an FTP virtual directory under the parent path given by the "dir"
 * query string. RenderForm builds the form and routes its commands to Form_Action_Handler. On
 * "add", CreateVirtualDirectory copies the form fields and that parent path into an EDictionary
 * for the backend, and the page returns to the directory listing. On a failure the page shows an
 * error message instead.
 */
using System;
using System.Web.UI.WebControls;
using Minonex.CP;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using LanmeFen;
using Minonex.WVH;
using Minonex.WVH.Interfaces.BasicServices.file;

namespace Minonex.Services.msftpsvc
{
	
	public class CreateVirtualDir : MsFtpsvcOrgAdminPage
	{
		

		/// <summary>
		/// Assigned only in RenderForm and read by CreateVirtualDirectory, so the form must be
		/// built before an "add" command is handled.
		/// </summary>
		private VirtualDirectoryInfoForm m_createvirtualdir;
       
		private void Page_Load(object sender, System.EventArgs e)
		{
			if ( !Page.IsPostBack ) {
				EnsureChildControls();
			}
		}
			
		/// <summary>
		/// Handles the events from the Form 
		/// </summary>
		private void Form_Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel": 

					// Passes the same "dir" value back so the listing reopens at the parent path.
					Response.Redirect("ListVirtualDir.aspx?dir=" + 
										Request.QueryString["dir"].ToString());
					break;
				
				case "add":
					try
					{
						if ( Page.IsValid )
						{
							CreateVirtualDirectory();
							Response.Redirect("ListVirtualDir.aspx?dir=" + 
												Request.QueryString["dir"].ToString());}
					} 
					catch (Exception ec) 
					{
						// Any exception from validation, creation or the redirect ends here and
						// becomes the page's error message.
						string sMessage = _("MSGID_WVH_35D96FCE");
						SetErrorMessage((new ErrorHandler(Severity.ERROR, sMessage, ec)).getMessage());
					}
					break;
			}
		}
		
		/// <summary>
		/// CreateVirtualDirectory
		/// </summary>
		private void CreateVirtualDirectory()
		{

			System.Collections.IDictionary ht = m_createvirtualdir.GetFormProperties();
			EDictionary eht = new EDictionary();
			// The parent path comes from the query string, not from the form; ToString throws if
			// "dir" is absent.
			eht.Add("ParentPath", Request.QueryString["dir"].ToString());
			eht.Add("Name", ht["Name"].ToString());
			eht.Add("HomeDir", ht["HomeDir"].ToString());
			// Permission flags are sent as the text form of whatever the form returned.
			eht.Add("IISPermRead", ht["IISPermRead"].ToString());
			eht.Add("IISPermWrite", ht["IISPermWrite"].ToString());
			VSCBackend.CreateVirtualDirectory(eht);
		}
       
		/// <summary>
		/// RenderForm
		/// </summary>
		public override void RenderForm()
		{
       
			Html html = new Html();
			string strVirDirPath =Request.QueryString["dir"].ToString();
			Label messagelabel = new Label();
			// An empty "dir" selects the root-level message; otherwise the path is HTML-encoded
			// before it is placed in markup.
			if(strVirDirPath !="")
			{
				messagelabel.Text = _("MSGID_WVH_E5B76EC")+Server.HtmlEncode(strVirDirPath)+"</B><br>";
			}
			else
			{
				messagelabel.Text = _("MSGID_WVH_362F9586");
			}
			html += messagelabel;
			html += "<br><br>";
			m_createvirtualdir = new VirtualDirectoryInfoForm();
			m_createvirtualdir.Title = _("MSGID_WVH_34074F4F");
			HelpId = "iis_create_ftp_virtual_directories";
			m_createvirtualdir.Mode = FormTableMode.FORM_NEW;
			// Attached here, so commands reach Form_Action_Handler only after RenderForm has run.
			m_createvirtualdir.Command += new CommandEventHandler( this.Form_Action_Handler);
			html += m_createvirtualdir;
		
			SetHtml(html);
        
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ID="create_virtualdir_page";
			Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
