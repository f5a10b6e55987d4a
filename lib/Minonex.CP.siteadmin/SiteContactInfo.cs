using System;

namespace Minonex.CP.siteadmin
{
	/// <summary>
	/// A site's contact as the site information form gives it back (name, e-mail, phone), to be copied onto
	/// the site's SiteData before SetSiteData.
	/// </summary>
	public class SiteContactInfo
	{
		public string Name;
		public string Email;
		public string Phone;
	}
}
