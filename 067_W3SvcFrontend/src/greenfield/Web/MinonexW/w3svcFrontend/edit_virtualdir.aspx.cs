/*
 * Edits the home directory of one virtual directory. The query string gives the parent directory
 * path and the selected virtual directory, and both are kept in view state. RenderForm asks the
 * backend for the current home directory, stores it in m_homedir and builds the form. Page_Load,
 * attached in InitializeComponent, fills the form with the directory name and that path on the
 * first request. Save writes the entered home directory, or the loaded one when the field is
 * blank, under the parent path combined with the directory name. It then returns to the list for
 * the same parent.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using System.IO;
using LanmeFen;
using LanmeFen.SDK.I18N;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.Web.Misc;
using Minonex.Web.UI.WP2;
using LanmeFen.WVH.IIS;
using LanmeFen.WVH;
using I18N = LanmeFen.UI.I18N;


namespace Minonex.Services.w3svc
  {
	public class edit_virtualdir : W3svcOrgAdminPage
	  {
		private VirtualDirectoryInfoForm m_editvirtualdir;
	    /// <summary>
	    /// Home directory read in RenderForm. It has no value when that backend call fails, and
	    /// EditVirtualDirectory uses it as the fallback for a blank field.
	    /// </summary>
	    private string m_homedir;
		
		protected override void ReadQueryString()
		  {
			base.ReadQueryString();
			
			string dirpath = Request["dir"];
			if (dirpath != null) 
			{
				ParentDirPath = new VirtualDirectoryPath(dirpath);				
			}
			
			string directory = Request["selectedVirtDir"];
			if (directory != null) 
			{
				CurrentDir = new VirtualDirectoryPath(directory);
			}
		  }

		protected VirtualDirectoryPath CurrentDir
		{
			get 
			{
				return ViewState["selectedVirtDir"] as VirtualDirectoryPath;
			}
			set 
			{
				ViewState["selectedVirtDir"] = value;
			}
		}
		protected VirtualDirectoryPath ParentDirPath
		{
			get 
			{
				return ViewState["dir"] as VirtualDirectoryPath;
			}
			set 
			{
				ViewState["dir"] = value;
			}
		}



		private void Page_Load(object sender, System.EventArgs e)
		  {
			if (!Page.IsPostBack) 
			{
					EnsureChildControls();
					// Loading is skipped when the form was not created.
					if(m_editvirtualdir != null) 
					{
						m_editvirtualdir.LoadForm(CurrentDir.ToString(),m_homedir);
					}

			} 
				
		  }

	    public override void RenderForm()
			{
				string errorMessage; 
				try
				{
					// ParentDirPath and CurrentDir must already be set from the query string or
					// view state, since ToString is called on both.
					m_homedir = VSCBackend.GetVirtualDirectoryPath(ParentDirPath.ToString(),CurrentDir.ToString());			
				}
				catch(Exception e)
				{
					// On failure the exception text is appended to the message and shown. The
					// method carries on, so the form still renders, without a home directory
					// value.
					errorMessage = _("Failed to retrieve Virtual Directory information. " + e.Message) ;
					SetErrorMessage(errorMessage);
				}

				Html html = new Html();
				m_editvirtualdir = new VirtualDirectoryInfoForm();				
				m_editvirtualdir.Title = string.Format(_("MSGID_WVH_2001C6A8"));
				m_editvirtualdir.Mode = FormTableMode.Edit;
				HelpId = "iis_edit_virtual_directories";

				m_editvirtualdir.Command += new CommandEventHandler(Form_Action_Handler); 
				
				html += m_editvirtualdir;

				this.SetHtml(html);
			  }
	   
		private void Form_Action_Handler(object sender, CommandEventArgs e) 
		  {
		switch (e.CommandName) 
		  {
			case "cancel":
			  {
				// The parent path is URL-encoded into the link, so the list page reopens the same
				// parent directory.
				Response.Redirect("list_virtualdir.aspx?dir=" + ParentDirPath.UrlEncode);
				break;
			  }

			case "save": 
			  {
				try 
				{
					// The validity check is inside the try, so an exception from saving is shown
					// as an error here instead of leaving the page.
					if (Page.IsValid) 
					{
						EditVirtualDirectory();						
						Response.Redirect("list_virtualdir.aspx?dir=" + ParentDirPath.UrlEncode);       	
					}
				}
				catch(Exception ex)
				{
					SetErrorMessage( string.Format(_("MSGID_WVH_AD414E6") + I18N.Helper.GetLocalizedMessage(ex)));
				}
				break;
			  }
		  }
		  }
	    private void EditVirtualDirectory() 
		  { 

			IDictionary data = m_editvirtualdir.GetFormProperties();
			string hdir = (string)data["homedir"];
			// Only an empty string counts as blank. In that case the path loaded in RenderForm is
			// written back unchanged.
			if(hdir == "") 
			{
				hdir = m_homedir;
			}
			// The target is the parent path combined with the selected directory's name.
			VSCBackend.SetVirtualDirectoryPath(ParentDirPath.Combine(CurrentDir.ToString()).ToString(),hdir);
		  }
		#region Web Form Designer generated code
        /// <summary>
        /// Page_Load is attached before the base init runs, so the page's Load event reaches it.
        /// </summary>
        override protected void OnInit(EventArgs e)
          {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
          }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		  {
		    this.Load += new System.EventHandler(this.Page_Load);
		  }
        #endregion


      }
  }
