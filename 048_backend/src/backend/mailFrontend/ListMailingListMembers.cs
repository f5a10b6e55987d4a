/*
 * Manages the members of one mailing list. The list name arrives as a request parameter, is kept
 * in ViewState, and drives both the member grid and the add form. RenderForm creates the grid and
 * form and hooks their commands. The two handlers call VSCBackend and redirect back with the same
 * list name.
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
	public class ListMailingListMembers : mailsvcOrgAdminPage
	{
		/// <summary>
		/// Assigned only in RenderForm, so Add_MailingListMember depends on RenderForm having run
		/// earlier in the same request.
		/// </summary>
		private MailingListMemberForm m_Form;
		protected override void ReadQueryString()
		{
			base.ReadQueryString();
			// When the parameter is absent, the value stored in ViewState on an earlier request
			// stays, so a postback still knows its list.
			if (Request["selectedMailingList"] != null)
			{
				mailingList = Request["selectedMailingList"];
			}
		}
		protected string mailingList
		{
			get { return ViewState["selectedMailingList"] as String; }
			set { ViewState["selectedMailingList"] = value; }
		}

		private void Add_MailingListMember(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;;
			switch (e.CommandName)
			{
				case "add" :
					// A validation failure returns without calling the backend or redirecting.
					if (!IsValid) 
						return;
					try 
					{
						MailingListMember mailingListMember = new MailingListMember(m_Form.GetMailingListMemberName(), m_Form.GetMailingListMemberEmail()); 
						VSCBackend.AddMailingListMember(mailingList, mailingListMember);
						// Example: for list "team" this loads
						// ListMailingListMembers.aspx?selectedMailingList=team. If the add throws,
						// the redirect is skipped and only the error is recorded.
						response.Redirect(String.Format("ListMailingListMembers.aspx?selectedMailingList={0}", mailingList), false);
					}
					catch (Exception ex) 
					{
						SetErrorMessage(String.Format(_("Cannot add mailing list member.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex))); 
					}
					break;
				case "cancel" :
					// Cancel goes to the mailing-list page rather than reloading this one.
					response.Redirect("ListMailingLists.aspx", false);
					break;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			MailingListMemberList mailingListMembers = new MailingListMemberList();

			mailingListMembers.Command += new CommandEventHandler(MailingListMembers_Action_Handler);
			mailingListMembers.DataSource = new MailingListMemberListData(VSCBackend, mailingList);

			html += mailingListMembers;
			html += HtmlUtil.Br();		
		
			m_Form = new MailingListMemberForm();
			m_Form.Title = _("Add Mailing List Member");
			m_Form.Mode = FormTable.FormTableMode.Add;
			m_Form.Command += new CommandEventHandler(Add_MailingListMember);
			
			this.HelpId = "wvh_Adding_a_new_mailing_list_member";
			html += m_Form;
			SetHtml(html);
		}

		private void MailingListMembers_Action_Handler(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			if(e.CommandName == "remove")
			{
				string mailingListMemberEmail = e.CommandArgument.ToString();
				try
				{
					// The argument is the member's e-mail, because MailingListMemberList keys its
					// actions column on "MailingListMemberEmail". The page reloads with the same
					// list whether or not the delete threw.
					VSCBackend.DeleteMailingListMember(mailingList, (string)e.CommandArgument);
				}
				catch(Exception ex)
				{
					string errorMsg = String.Format(_("Cannot remove mailing list member.<BR> Exception: {0}"), I18N.Helper.GetLocalizedMessage(ex));
					SetErrorMessage(errorMsg);
				}
				response.Redirect(String.Format("ListMailingListMembers.aspx?selectedMailingList={0}", mailingList), false);
			}
		}
	}
}
