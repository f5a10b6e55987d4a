/*
 * Carries a site's export or import choices; it has no logic of its own.
 */
using System;

namespace Minonex.WVH
{
	/// <summary>
	/// What to export or import of a site.
	/// </summary>
	[Serializable]
	public class ExportImportOptionsSite
	{
		public string SiteName;
		public string SiteFolderLocation;
		public string Description;
		public bool WithAllUsers;
		public bool WithAllServices;
		public SiteServiceOptions[] SvcOptions;

		public ExportImportOptionsSite()
		{
		}

		/// <summary>
		/// This constructor leaves Description null and WithAllServices false; set those fields
		/// afterwards.
		/// </summary>
		public ExportImportOptionsSite(string siteName, string siteFolderLocation, SiteServiceOptions[] svcOptions, bool withAllUsers)
		{
			SiteName = siteName;
			SiteFolderLocation = siteFolderLocation;
			SvcOptions = svcOptions;
			WithAllUsers = withAllUsers;
		}
	}
}
