using System;
using Minonex.CP.siteadmin;

namespace Minonex.Services.mail
{
	/// <summary>
	/// The base of a site administrator's mail pages on one of the site's users (the
	/// user chosen in the site's user list): VSCUBackend calls the mail back end of that
	/// user's mailbox, and refuses while the user has no mail.
	/// </summary>
	public class mailsvcUserOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private mailVSCUBackend _VSCUBackend;
		protected virtual mailVSCUBackend VSCUBackend
		{
			get
			{
				if (_VSCUBackend == null)
				{
					_VSCUBackend = new mailVSCUBackend();
				}
				if (_VSCUBackend.Config == null)
				{
					throw new Exception("The service is currently disabled. Please contact your Administrator for enabling.");
				}
				return _VSCUBackend;
			}
		}
	}
}
