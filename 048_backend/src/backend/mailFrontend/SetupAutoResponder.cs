/*
 * Edits the auto-responder through a VacationMessageForm. OnInit wires Page_Load, RenderForm
 * creates the form and subscribes Setup_AutoResponder, and Page_Load fills the form from
 * VSCUBackend only on the first request. Saving maps the form back to an AutoResponder and sends
 * it to the backend.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

using LanmeFen;
using Minonex.CP.Lib;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;
using LanmeFen.UI.I18N;

using Minonex.CP.Lib.Pages;
using I18N = LanmeFen.UI.I18N;
using FormTable = LanmeFen.UI.FormTable;

namespace Minonex.Services.mail
{
	public class SetupAutoResponder : mailsvcUserAdminPage
	{
		private VacationMessageForm m_Form;
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			if( !this.Page.IsPostBack )
			{
				// m_Form is assigned only in RenderForm, so LoadForm depends on RenderForm having
				// run by this point. Postbacks skip this reload of backend values.
				this.EnsureChildControls();
				AutoResponder autoResponder = VSCUBackend.GetAutoResponder();
				m_Form.LoadForm(autoResponder);
			}
		}
		private void Setup_AutoResponder(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;;
			switch (e.CommandName)
			{
				case "save" :
					// The mapping runs outside the try, so an exception from it is not turned into
					// an error message.
					AutoResponder autoResponder = m_Form.mapAutoResponderData();
					try 
					{	
						VSCUBackend.SetAutoResponder(autoResponder);
						// After a successful save, as after cancel, the user goes to
						// /admin/useradmin. On a backend error the page stays and records the
						// message.
						response.Redirect("/admin/useradmin", false);
					}
					catch (Exception ex) 
					{
						SetErrorMessage(String.Format(_("Cannot update auto responder.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex)));
					}
					break;
				case "cancel" :
					response.Redirect("/admin/useradmin", false);
					break;
			}
		}
		public override void RenderForm()
		{
			Html html = new Html();
			m_Form = new VacationMessageForm();			
			m_Form.Title = _("Configure Auto Responder");
			m_Form.Mode = FormTable.FormTableMode.Preferences;
			m_Form.Command += new CommandEventHandler(Setup_AutoResponder);
			this.HelpId = "wvh_Configuring_auto_responder";
			html += m_Form;
			SetHtml(html);	
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
