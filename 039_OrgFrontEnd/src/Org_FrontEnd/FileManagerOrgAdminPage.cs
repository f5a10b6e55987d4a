/*
 * Base page for the file manager's org admin pages, giving each page instance one backend proxy
 * that is created on first use.
 */
using Minonex.CP.siteadmin;

namespace Minonex.Services.FileManager 
{
	public class FileManagerOrgAdminPage:VirtualServiceComponentOrgAdminPage 
	{
		private FileManagerVSCBackend _VSCBackend;
		protected virtual FileManagerVSCBackend VSCBackend 
		{
			get 
			{
				if (_VSCBackend == null)
				{
					_VSCBackend = new FileManagerVSCBackend();
				}
				return _VSCBackend;
			}
		}
		public FileManagerOrgAdminPage() 
		{
			
		}
	}
}
