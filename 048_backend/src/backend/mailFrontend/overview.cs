/*
 * Shows the mail domain overview. RenderForm builds a maildomainOverviewForm from
 * VSCBackend.Config, and on the first request Page_Load fills it with the mail URL from the
 * backend.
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
using FormTable = LanmeFen.UI.FormTable;

namespace Minonex.Services.mail
{
	public class overview : mailsvcOrgAdminPage
	{
		private maildomainOverviewForm m_Form;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if( !this.Page.IsPostBack )
			{
				this.EnsureChildControls();
				// m_Form is assigned only in RenderForm, so LoadForm depends on RenderForm having
				// run by this point. Postbacks skip this load.
				m_Form.LoadForm(VSCBackend.GetMailUrl());
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			m_Form = new maildomainOverviewForm(VSCBackend.Config);
			m_Form.Title = _("Mail Domain Overview");
			m_Form.Mode = FormTable.FormTableMode.Preferences;
			this.HelpId = "wvh_imail_overview";
			m_Form.Command += new CommandEventHandler(Form_Action_Handler);

			html += m_Form;
			SetHtml(html);		
		}

		/// <summary>
		/// Commands from the form arrive here, but nothing is done with them.
		/// </summary>
		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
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
