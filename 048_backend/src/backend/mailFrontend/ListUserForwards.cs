/*
 * Shows the e-mail forwards returned by VSCUBackend in a grid with an add form beneath it. OnInit
 * hooks Page_Load before the base init, and Page_Load builds child controls on the first request.
 * RenderForm builds the grid and form, and the two command handlers call VSCUBackend and reload
 * the page.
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
	public class ListUserForwards : mailsvcUserAdminPage
	{
		/// <summary>
		/// Assigned only in RenderForm; Add_Forward reads the new address from it.
		/// </summary>
		private EmailForwardForm m_Form;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if( !this.Page.IsPostBack )
			{
				this.EnsureChildControls();
			}
		}
		private void Add_Forward(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;;
			switch (e.CommandName)
			{
				case "add" :
					// Invalid input returns before any backend call or redirect.
					if (!IsValid) 
						return;
					try 
					{
						VSCUBackend.AddForward(m_Form.GetForward());
						response.Redirect("ListUserForwards.aspx", false);
					}
					catch (Exception ex) 
					{
						SetErrorMessage(String.Format(_("Cannot add e-mail forward.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex))); 
					}
					break;
				case "cancel" :
					// Cancel leaves for /admin/useradmin instead of reloading the list.
					response.Redirect("/admin/useradmin", false);
					break;
			}
		}
		public override void RenderForm()
		{
			ForwardAddress[] list;
			Html		html 					= new Html();
			EmailForwardList	emailForward	= new EmailForwardList();
					   
			emailForward.Command += new CommandEventHandler(EmailForward_Action_Handler);
			// Unlike the other list pages, the forwards are fetched here during rendering, and the
			// array, not the backend, is handed to EmailForwardListData.
			list = VSCUBackend.GetForwardList();
			emailForward.DataSource = new EmailForwardListData(list);

			html += emailForward;
			html += HtmlUtil.Br();
			
			m_Form = new EmailForwardForm();
			m_Form.Title = _("Add Forward Email Address");
			m_Form.Mode = FormTable.FormTableMode.Add;
			m_Form.Command += new CommandEventHandler(Add_Forward);

			this.HelpId = "wvh_Adding_forward_email_addresses";
			html += m_Form;
			SetHtml(html);
		}

		private void EmailForward_Action_Handler(object sender, CommandEventArgs e)
		{
			string forwardAddress = e.CommandArgument.ToString();			
			switch(e.CommandName)
			{
				case "remove" :
					// There is no try/catch here, so an exception from DeleteForward leaves the
					// handler before the redirect.
					VSCUBackend.DeleteForward((string)e.CommandArgument);
					HttpContext.Current.Response.Redirect("ListUserForwards.aspx", false);
					break;
			}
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
