/*
 * Offers an empty form for adding a MIME type and hands what is submitted to the backend. OnInit
 * attaches Page_Load to the Load event, RenderForm builds a MimeTypeInfoForm in Add mode, and
 * Page_Load fills it on the first request. A valid "add" converts the form data into an
 * EDictionary for VSCBackend.AddMimeType and returns to list_mimetype.aspx. A failure shows a
 * localized error on this page.
 */
using System;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.DDF;
using LanmeFen;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using I18N=LanmeFen.UI.I18N ;
using static LanmeFen.UI.I18N.Helper;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// A page for adding a new MIME type.
	///
	/// Implementation for your service.
	/// </summary>
	public class create_mimetype : W3svcOrgAdminPage
	{
		private MimeTypeInfoForm m_createmimetype;

		#region Initialize Page and Store Page

		private void Page_Load(object sender, EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				EnsureChildControls();
				m_createmimetype.LoadForm();
			} //end if
		} //end Page_Load

		#endregion

		#region Required by WebForms Framework
		public override void RenderForm()
		{
			Html html = new Html();

			m_createmimetype = new MimeTypeInfoForm();
			m_createmimetype.Title = _("MSGID_WVH_32563EAB");
			m_createmimetype.Mode  = FormTableMode.Add;
			HelpId = "iis_add_mime_type";

			m_createmimetype.Command += new CommandEventHandler(Form_Action_Handler);

					
			html += m_createmimetype;
			SetHtml( html );
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect("list_mimetype.aspx");            
					break;
				case "add":
					// If validation fails, nothing is sent and the page is simply shown again.
					if ( Page.IsValid)
					{
						try
						{
							MimeTypeInfo f_senInfo = m_createmimetype.GetData();

							EDictionary ewsdictionary =
								EDictionary.Class2EDictionary(f_senInfo);
							// The redirect below runs only if this call returns without throwing.
							VSCBackend.AddMimeType(ewsdictionary);
                            Response.Redirect("list_mimetype.aspx");   
                            
						}
						catch (Exception exception)
						{

							SetErrorMessage(_("MSGID_WVH_21EBA6D4"), exception);

						} //end try
					} //end if
					break;
			} //end switch
		} //end Form_AC_H

		override protected void OnInit(EventArgs e)
		{
			// Runs before base.OnInit so the handler is attached before the page's Load event can
			// fire.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new EventHandler(Page_Load);
		}

		#endregion
	} //end class create_mimetype
} //end namespace
