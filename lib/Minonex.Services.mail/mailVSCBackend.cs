/*
 * Each method passes the back-end method's name as a string, with its arguments in order, to
 * Invoke, and casts the result to the expected type. Names and argument lists must therefore match
 * the back end's methods exactly, and a mismatch only shows at run time.
 */
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.mail
{
	/// <summary>
	/// Calls the mail back end of the site worked on (its [SvcMethod]s by name); Config is
	/// the site's mail config.
	/// </summary>
	public class mailVSCBackend : VirtualServiceComponentBackendWrapper
	{
		/// <summary>
		/// Nothing in this class sets Config, so it stays null until a caller assigns it.
		/// </summary>
		public mailVSCConfig Config = null;

		public mailVSCBackend()
		{
		}

		public string GetMailUrl()
		{
			// A result of another type makes the cast throw InvalidCastException; a null result
			// casts to null.
			return (string) Invoke("GetMailUrl");
		}

		public DomainAlias[] GetDomainAliasList()
		{
			return (DomainAlias[]) Invoke("GetDomainAliasList");
		}

		public void AddDomainAlias(string DomainAlias)
		{
			Invoke("AddDomainAlias", DomainAlias);
		}

		public void DeleteDomainAlias(string DomainAlias)
		{
			Invoke("DeleteDomainAlias", DomainAlias);
		}

		public DistributionList[] GetDistributionListList()
		{
			return (DistributionList[]) Invoke("GetDistributionListList");
		}

		public void AddDistributionList(string DistributionList)
		{
			Invoke("AddDistributionList", DistributionList);
		}

		public void DeleteDistributionList(string DistributionList)
		{
			Invoke("DeleteDistributionList", DistributionList);
		}

		public DistributionListMember[] GetDistributionListMemberList(string DistributionList)
		{
			return (DistributionListMember[]) Invoke("GetDistributionListMemberList", DistributionList);
		}

		/// <summary>
		/// Member calls take the list name first and the member address second.
		/// </summary>
		public void AddDistributionListMember(string DistributionList, string MemberAddress)
		{
			Invoke("AddDistributionListMember", DistributionList, MemberAddress);
		}

		public void DeleteDistributionListMember(string DistributionList, string MemberAddress)
		{
			Invoke("DeleteDistributionListMember", DistributionList, MemberAddress);
		}

		public MailingList[] GetMailingListList()
		{
			return (MailingList[]) Invoke("GetMailingListList");
		}

		public void AddMailingList(string MailingList)
		{
			Invoke("AddMailingList", MailingList);
		}

		public void DeleteMailingList(string MailingList)
		{
			Invoke("DeleteMailingList", MailingList);
		}

		public MailingListMember[] GetMailingListMemberList(string MailingList)
		{
			return (MailingListMember[]) Invoke("GetMailingListMemberList", MailingList);
		}

		/// <summary>
		/// Unlike the other add calls, this one sends a whole MailingListMember object rather than
		/// an address string, while deleting a member needs only its e-mail.
		/// </summary>
		public void AddMailingListMember(string MailingList, MailingListMember mailingListMember)
		{
			Invoke("AddMailingListMember", MailingList, mailingListMember);
		}

		public void DeleteMailingListMember(string MailingList, string MailingListMemberEmail)
		{
			Invoke("DeleteMailingListMember", MailingList, MailingListMemberEmail);
		}

		public SpamFilter[] GetSpamFilterList()
		{
			return (SpamFilter[]) Invoke("GetSpamFilterList");
		}

		public void AddSpamFilter(string SpamFilterAddress)
		{
			Invoke("AddSpamFilter", SpamFilterAddress);
		}

		public void DeleteSpamFilter(string SpamFilterAddress)
		{
			Invoke("DeleteSpamFilter", SpamFilterAddress);
		}

		public string GetCatchallUser()
		{
			// The catch-all page builds its form from this value, so it is read on each render of
			// that page.
			return (string) Invoke("GetCatchallUser");
		}

		public void SetCatchallUser(string User)
		{
			Invoke("SetCatchallUser", User);
		}
	}
}
