using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using LanmeFen.UI;
using LanmeFen.UI.FormTable ;
using Minonex.AbstractAPIs ;
using Minonex.CP.Lib;
using Minonex.Services ;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// Summary description for upload_errorfiles.
	/// </summary>
	public class upload_errorfiles : W3svcOrgAdminPage
	{
		private UploadGeneralForm m_uploadfileform;
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			IsMultipart = true;
			if(!IsPostBack)
			{
				EnsureChildControls();
			}
		}

		public override void RenderForm()
		{
			Html html = new Html () ;

			m_uploadfileform = new UploadGeneralForm ("Errors", _("MSGID_WVH_1EC34381")/*NO_MESSAGE*/);
			m_uploadfileform.Title	= _("MSGID_WVH_2129EFC4")/*Upload Error File*/;
			m_uploadfileform.Mode 	= FormTableMode.Create ;
            m_uploadfileform.Help = new ContextHelp("iis_upload_error_file");
			m_uploadfileform.Command +=new CommandEventHandler (UploadForm_Action_Handler);
			html += m_uploadfileform ;

			SetHtml(html);
		}

		/// <summary>
		/// Event handler for command events fired by the Form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UploadForm_Action_Handler (Object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
					Response.Redirect ("list_customerror.aspx");
					break ;
				case "add":
					if (Page.IsValid)
					{
						try
						{
							IDictionary formProperties = m_uploadfileform.GetFormProperties();
							string saveas = (string)formProperties["saveas"];
							VSCBackend.UploadCustomErrorFile (m_uploadfileform.Data, saveas);
							Response.Redirect ("list_customerror.aspx");
						}
						catch (Exception err)		
						{
							this.SetErrorMessage (_("MSGID_WVH_342EE419")/*Retrieving Error file failed*/, err) ;
						}
					}
					break;
			}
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
			this.ID="edit_customerror";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
