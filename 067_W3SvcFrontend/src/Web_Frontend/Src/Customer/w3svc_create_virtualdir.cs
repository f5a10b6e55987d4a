using System;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.DDF;
using LanmeFen;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using static LanmeFen.UI.I18N.Helper;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// A page for adding a new virtual directory.
	///
	/// Implementation for your service.
	/// </summary>
	public class create_virtualdir : W3svcOrgAdminPage
	{
		/// <summary>
		/// Private member for the actual form on the page.
		/// </summary>
		private VirtualDirectoryInfoForm m_createvirtualdir;

		/// <summary>
		/// get the current directory
		/// </summary>
		protected override void ReadQueryString()
		{
			base.ReadQueryString ();
			string dir = Request["dir"];
			if (dir != null)
				CurrentDir = new VirtualDirectoryPath(dir);
		}

		/// <summary>
		/// The path to the directory for display purposes
		/// </summary>
		protected VirtualDirectoryPath CurrentDir
		{
			get {return ViewState["dir"] as VirtualDirectoryPath; }
			set {ViewState["dir"] = value; }
		}

		#region Required by WebForms Framework

		/// <summary>
		/// Render this page.
		/// </summary>
		public override void RenderForm()
		{
			Html html = new Html();

			EncLabel MSGID_WVH_1C754555 = new EncLabel( _("MSGID_WVH_1C754555"));
			MSGID_WVH_1C754555.CssClass = "text-normal";
			html += MSGID_WVH_1C754555;

			html += HtmlUtil.nbsp();

			EncLabel DirName = new EncLabel(CurrentDir.DisplayString);
			DirName.CssClass = "text-normal";
			DirName.Font.Bold = true;

			html += DirName;
			html += HtmlUtil.Br(2);

			m_createvirtualdir = new VirtualDirectoryInfoForm();
			m_createvirtualdir.Title = _("MSGID_WVH_77EFD7B");
			m_createvirtualdir.Mode  = FormTableMode.Add;
			HelpId = "iis_create_virtual_directories";

			m_createvirtualdir.Command += 
				new CommandEventHandler(Form_Action_Handler);

			m_createvirtualdir.ReserveDirectory
			("FMWeb", "Minonex File Manager");
			
			m_createvirtualdir.ReserveDirectory("_vti_bin","FrontPage Server Extensions");
			
			html += m_createvirtualdir;
			SetHtml( html );
		}

		/// <summary>
		/// Handler for the CommandEvents from the form.
		/// </summary>
		private void Form_Action_Handler(
			object sender, 
			CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect("list_virtualdir.aspx?dir=" 
						+ CurrentDir.UrlEncode);            
					break;
				case "add":
					try
					{
						if ( Page.IsValid)
						{
							CreateVirtutalDirectory();		
							Response.Redirect("list_virtualdir.aspx?dir="
								+ CurrentDir.UrlEncode);
						}
					}
					catch (Exception exception)
					{
						// go to the inner most exception
						while(exception != null && exception.InnerException != null){
							exception = exception.InnerException;
						}

						string strErrMsg = _("MSGID_WVH_35D96FCE");
						SetErrorMessage(
							new ErrorHandler(
							Severity.Error, strErrMsg, exception).getMessage()
							);
					}
					break;
			} //end switch
		} //end Form_Action_Handler

		private void CreateVirtutalDirectory()
		{
			System.Collections.IDictionary formValues=
				m_createvirtualdir.GetFormProperties();

			if(m_createvirtualdir.IsReservedDir((string) formValues["name"]))
			{
				throw new Exception(m_createvirtualdir.GetReservedMsg
					((string) formValues["name"]));
			} //end if

			VSCBackend.CreateVirtutalDirectory(CurrentDir.ToString(),
				(string) formValues["name"],
				(string)  formValues["homedir"]);

		} //end createvirtutaldir
		#endregion
	}
}
