/*
 * Shows the members of the distribution list named in the query string, and lets a row's remove
 * action delete one and the form below add one, both through the mail back end. The list name is
 * kept in ViewState, so it outlives requests that do not carry it. Each success sends the browser
 * back to this page with the name URL-encoded in the query, which reloads the members.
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
	/// <summary>
	/// The site administrator's page of a distribution list (the lists' Edit action): its members, each removed from
	/// its row, and the form that adds a member.
	/// </summary>
	public class ListDistributionListMembers : mailsvcOrgAdminPage
	{
		private DistributionListMemberForm m_Form;
		protected override void ReadQueryString()
		{
			base.ReadQueryString();
			// The name is overwritten only when the request carries one. Otherwise the ViewState
			// copy from an earlier request stays, or null if none was ever given.
			if (Request["selectedDistributionList"] != null)
			{
				distributionList = Request["selectedDistributionList"];
			}
		}
		protected string distributionList
		{
			get { return ViewState["selectedDistributionList"] as String; }
			set { ViewState["selectedDistributionList"] = value; }
		}

		private void Add_DistributionListMember(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			switch (e.CommandName)
			{
				case "add" :
					if (!IsValid)
						return;
					try
					{
						// Both the list name and the new member are sent. On success the redirect
						// carries the list name back, so the same list is shown again.
						VSCBackend.AddDistributionListMember(distributionList, m_Form.GetDistributionListMember());
						response.Redirect(String.Format("ListDistributionListMembers.aspx?selectedDistributionList={0}", HttpUtility.UrlEncode(distributionList)), false);
					}
					catch (Exception ex)
					{
						SetErrorMessage(String.Format(_("MSGID_MAIL_ADD_DISTRIBUTION_LIST_MEMBER_ERROR"), I18N.Helper.GetLocalizedMessage(ex)));
					}
					break;
				case "cancel" :
					// Cancel leaves this list for the list of all distribution lists.
					response.Redirect("ListDistributionLists.aspx", false);
					break;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			DistributionListMemberList distributionListMembers = new DistributionListMemberList();

			distributionListMembers.Command += new CommandEventHandler(DistributionListMembers_Action_Handler);
			distributionListMembers.DataSource = new DistributionListMemberListData(VSCBackend, distributionList);

			html += distributionListMembers;
			html += HtmlUtil.Br();

			m_Form = new DistributionListMemberForm();
			m_Form.Title = _("MSGID_MAIL_ADD_DISTRIBUTION_LIST_MEMBER");
			m_Form.Mode = FormTable.FormTableMode.Add;
			m_Form.Command += new CommandEventHandler(Add_DistributionListMember);

			this.HelpId = "wvh_Adding_a_new_distribution_list_member";
			html += m_Form;
			SetHtml(html);
		}

		private void DistributionListMembers_Action_Handler(object sender, CommandEventArgs e)
		{
			HttpResponse response = HttpContext.Current.Response;
			if(e.CommandName == "remove")
			{
				try
				{
					VSCBackend.DeleteDistributionListMember(distributionList, (string)e.CommandArgument);
				}
				catch(Exception ex)
				{
					SetErrorMessage(String.Format(_("MSGID_MAIL_REMOVE_DISTRIBUTION_LIST_MEMBER_ERROR"), I18N.Helper.GetLocalizedMessage(ex)));
					// The return skips the redirect below, so after a failed removal the error is
					// what the user sees.
					return;
				}
				response.Redirect(String.Format("ListDistributionListMembers.aspx?selectedDistributionList={0}", HttpUtility.UrlEncode(distributionList)), false);
			}
		}
	}
}
