using System;
using Minonex.CP.useradmin;

namespace Minonex.Services.mail
{
	/// <summary>
	/// The base of a site user's own mail pages: VSCUBackend calls the mail back end of
	/// the user's mailbox, and refuses while the user has no mail.
	/// </summary>
	public class mailsvcUserAdminPage : VirtualServiceComponentUserPage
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
