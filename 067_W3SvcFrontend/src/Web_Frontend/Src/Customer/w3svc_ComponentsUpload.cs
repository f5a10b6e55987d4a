/*
 * Lets a user upload a .dll or .ocx component through an upload form, hands the file to the
 * backend, and appends the returned component name to the comma-separated component list in the
 * saved config. The "add" command runs uploadStandardComponent, which reports failures through the
 * shared msg field; the handler shows msg or redirects to the component list.
 */
using System;
using System.Web.UI.WebControls;
using System.Web;
using LanmeFen.WVH;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// This just invokes the UploadGeneralForm
	/// </summary>
	public class ComponentsUpload : W3SvcISPAdminPage
	{
		private UploadGeneralForm m_uploadfileform;
		private CustomErrorInfo info;
		/// <summary>
		/// Carries the failure text from uploadStandardComponent to the handler, which displays it
		/// when the upload returns false.
		/// </summary>
		public string msg;
		

		private void Page_Load(object sender, EventArgs e)
		{
			// Set on every load, postbacks included, before the check below.
			IsMultipart=true;
			if(! this.Page.IsPostBack)
			{
				EnsureChildControls();

			} //end if
		} // end page_load

		public override void RenderForm()
		{

			Html html = new Html();
			try
			{
				m_uploadfileform = new UploadGeneralForm("Components",
					_("The Component will be copied in to \\ASPComponents folder"));
				m_uploadfileform.Title = _("MSGID_WVH_2A35345A");
				m_uploadfileform.Mode = FormTableMode.Add;
				HelpId = "iis_upload_error_file";
				m_uploadfileform.Command += new CommandEventHandler(UploadForm_Action_Handler);

				html +=m_uploadfileform;

			}
			catch(Exception exception)
			{
				string strErrMsg =  _("MSGID_WVH_19D03307") + exception.Message; //Failed To Upload Component
				SetErrorMessage(strErrMsg);

			} //end try
			
			SetHtml( html );	
		} //end renderform
	
		

		private void UploadForm_Action_Handler(object sender, CommandEventArgs e)
		{

			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect("listComponents.aspx");            
					break;
				case "add":
					if ( Page.IsValid)
					{
						try
						{
							if(uploadStandardComponent())
							{
								Response.Redirect("listComponents.aspx");
							}
							else
							{
								SetErrorMessage(msg);

							}

						}
						catch (Exception )
						{
							// Any exception during the upload replaces msg with this generic
							// message.
							msg = _("MSGID_WVH_25948FEC"); //Failed to Register Component.
							SetErrorMessage(msg);
						} //end try


					} //end if
					break;
			} //end switch

		} //end upload_action_handler

		private bool uploadStandardComponent()
		{
			bool f_status=true;

			System.Collections.IDictionary formValues=m_uploadfileform.GetFormProperties();
			HttpPostedFile postedfile = (HttpPostedFile)formValues["uploadgeneral"];
			string fileName = postedfile.FileName;
			if( postedfile.ContentLength<=0)
			{
				msg = _("MSGID_WVH_28A53393"); //No file to upload.
				return false;
			} //end if

			// Keeps only the text after the last backslash, so "C:\dir\Comp.DLL" becomes
			// "\Comp.DLL"; the next line then drops the leading backslash, leaving "Comp.DLL".
			fileName = "\\" + fileName.Substring(fileName.LastIndexOf("\\") + 1);

			fileName = fileName.Remove(0,1);
			// Takes everything from the last dot and lowercases it, so "Comp.DLL" gives ".dll".
			string fileextension = fileName.Substring(fileName.LastIndexOf("."),fileName.Length-fileName.LastIndexOf(".")).ToLower();


			if(fileextension!=".dll" && fileextension!=".ocx")
			{
				msg = _("MSGID_WVH_5951D4F"); //Selected file is not a dll/ocx file
				f_status=false;
				return f_status;
			}
	
			string component_name = SCIBackend.uploadStandardComponent(m_uploadfileform.Data,fileName); 

			// The backend signals a failed registration by returning the literal string "error"
			// instead of a component name.
			if (component_name == "error")
			{
				f_status = false;
				msg = "Failed to Register Component...";
				return f_status;
			}

			string componentList = SCIBackend.Config.componentList;

			// An empty list becomes just the new name; otherwise it is appended, so "A" becomes
			// "A,MyComp".
			if (componentList == "")
				componentList = component_name;
			else
				componentList = componentList+","+component_name;

			// Strips a leading "," or " ," so the stored list never starts with a separator.
			if(componentList.StartsWith(","))
				componentList = componentList.Remove(0,1);

			if(componentList.StartsWith(" ,"))
				componentList = componentList.Remove(0,2);


			SCIBackend.Config.componentList = componentList;
		    SCIBackend.SaveConfigChanges();	
			
			return f_status;
		}//end uploadStandardComponent


		#region Required By Webforms
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			ID = "edit_customerror";
			this.Load += new EventHandler(Page_Load);
		}

		#endregion


	}//end class ComponentUpload
}//end namespace
