/*
 * Edits one FTP virtual directory's home folder and its read and write permissions. The parent
 * path and the directory's name come from the dir and selectedVirtDir query parameters. RenderForm
 * uses them to load the current settings and build the form, and Page_Load fills the form on the
 * first request. On save, EditVirtualDirectory sends the new values to VSCBackend under the joined
 * path. Both save and cancel return to ListVirtualDir.aspx for the same parent.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;


namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for EditVirtualDir.
	/// </summary>
	public class EditVirtualDir : MsFtpsvcOrgAdminPage
	{
        #region Declarations 
        /// <summary>
        /// Stays null when RenderForm fails before creating it; Page_Load checks for that case.
        /// </summary>
        private VirtualDirectoryInfoForm m_editvirtualdir;
        /// <summary>
        /// The selectedVirtDir name read in GetVirtualDirectoryInfo, used again on save to rebuild
        /// the full path.
        /// </summary>
        private string m_name;
        private VirtualDirectoryInfo m_virtDirInfo;
        #endregion  		

        #region Methods
      
        private void Page_Load(object sender, System.EventArgs e)
        {
            if ( !Page.IsPostBack ) {
              this.EnsureChildControls();
              // Skips filling the form when loading failed in RenderForm, in which case only the
              // error message is shown.
              if(m_editvirtualdir != null)
              {
                //fill the form with data
                m_editvirtualdir.LoadForm(m_virtDirInfo);
              }
            }
        }

        public override void RenderForm()
        {
            // Any failure here, including a missing dir or selectedVirtDir parameter, replaces the
            // form with one generic error message.
            try
            {
                // get virtual dir info using name and path
                GetVirtualDirectoryInfo();

                LanmeFen.UI.Html html = new LanmeFen.UI.Html();
                // initialize form
                this.m_editvirtualdir = new VirtualDirectoryInfoForm();
                
                HelpId = "iis_edit_ftp_virtual_directories";

                // The title is filled with the name of the directory loaded from the backend.
                m_editvirtualdir.Title = string.Format(_("MSGID_WVH_321B924C") ,m_virtDirInfo.Name);
                m_editvirtualdir.Mode = FormTableMode.EditForm;
                m_editvirtualdir.Command += new CommandEventHandler(this.Form_Action_Handler);

                html += m_editvirtualdir;
                SetHtml(html);
            }
            catch 
            {
                // something really wrong happened while trying to load the virtual directory
                string errmsg = _("MSGID_WVH_24146442");

                SetErrorMessage(errmsg);
            }
        }

       
        private void Form_Action_Handler(object sender, CommandEventArgs e)
        {
            switch(e.CommandName)
            {
                case "cancel":
                {
                    // Sends the user back to the list at the same parent level the edit started
                    // from.
                    Response.Redirect("ListVirtualDir.aspx?dir=" + Request.QueryString["dir"].ToString());
                    break;
                }
                case "save":
                {
                    try
                    {
                         // The directory is written only when validation passes; a failure while
                         // writing keeps the user on the page and shows the message.
                         if (this.IsValid == true)
                         {
                           EditVirtualDirectory();
                           Response.Redirect("ListVirtualDir.aspx?dir=" + Request.QueryString["dir"].ToString());
                         }
                    }
                    catch(Exception e1)
                    {
                        // The localized message of the innermost exception is appended after the
                        // fixed text.
                        string m = _("MSGID_WVH_1B7D89FE") + _(LanmeFen.UI.I18N.Helper.GetLocalizedMessage(e1.GetBaseException()));
                        SetErrorMessage(m);
                    }
                }
                break;
            }
        }  

        private void GetVirtualDirectoryInfo()
        {
          // ToString throws when the parameter is missing; RenderForm catches that.
          string dir = Request.QueryString["dir"].ToString();
          m_name = Request.QueryString["selectedVirtDir"].ToString();

          m_virtDirInfo = VSCBackend.GetVirtualDirectoryPath (dir, m_name);
          
        }

        private void EditVirtualDirectory()
        {
            IDictionary _metaComponents = m_editvirtualdir.GetFormProperties();

            VirtualDirectoryInfo _virtDirInfo = new VirtualDirectoryInfo();

            // ToString throws if the form returns no HomeDir value; the catch in the save handler
            // reports it.
            _virtDirInfo.HomeDir = _metaComponents["HomeDir"].ToString();
            _virtDirInfo.Name = m_name;
            _virtDirInfo.IISPermRead = Convert.ToBoolean(_metaComponents["IISPermRead"]);
            _virtDirInfo.IISPermWrite = Convert.ToBoolean(_metaComponents["IISPermWrite"]);

            EDictionary _dict = new EDictionary();

            // Full path of the directory: dir "/ftp1" with name "logs" gives "/ftp1/logs", and the
            // root, where dir is empty, gives "/logs".
            string _path = Request.QueryString["dir"].ToString() + "/" +  m_name;

            // The whole path goes into Name and ParentPath is left empty, instead of splitting the
            // path between the two keys.
            _dict.Add("ParentPath", "");
            _dict.Add("Name",  _path);
            _dict.Add("HomeDir",_virtDirInfo.HomeDir);
            _dict.Add("IISPermRead", _virtDirInfo.IISPermRead);
            _dict.Add("IISPermWrite", _virtDirInfo.IISPermWrite);

            VSCBackend.SetVirtualDirectoryPath (_dict);
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP+ Windows Form Designer.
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

    #endregion
}
}
