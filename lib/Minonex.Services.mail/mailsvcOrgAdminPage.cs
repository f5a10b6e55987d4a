using System;
using Minonex.CP.siteadmin;

namespace Minonex.Services.mail
{
	/// <summary>
	/// The base of the mail pages of a site's administrator: VSCBackend calls the mail
	/// back end of the site worked on, and refuses while the site has no mail.
	/// </summary>
	public class mailsvcOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private mailVSCBackend _VSCBackend;
		protected virtual mailVSCBackend VSCBackend
		{
			get
			{
				if (_VSCBackend == null)
				{
					_VSCBackend = new mailVSCBackend();
				}
				if (_VSCBackend.Config == null)
				{
					throw new Exception("The service is currently disabled. Please contact your Administrator for enabling.");
				}
				return _VSCBackend;
			}
		}
	}
}
