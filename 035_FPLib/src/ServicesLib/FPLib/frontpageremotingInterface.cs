/*
 * Remoting contract through which callers request FrontPage site, user, subdomain and permission
 * operations; each method is implemented by frontpageBackendServer, and failures reach the caller
 * as exceptions carrying the tool output or collected error messages.
 */
using System.Runtime.Serialization.Formatters;
using System.Collections;

namespace Minonex.Services.frontpage
{
	public interface frontpageRemotingInterface
	{
		void ProvisionFrontPage(ref Hashtable ht);

	    void DestroyFrontPage(ref Hashtable ht);
	  
		void UpdateItemsFrontPage(ref Hashtable ht);

		void CheckFrontPageExtensions(string index, string homedir);

		void ProvisionFrontPageUser(ref Hashtable ht);

		void DestroyFrontPageUser(ref Hashtable ht);
		
		void UpdateItemsFrontPageUser(ref Hashtable ht);

		void UpdateItemsFrontPageSCI(ref Hashtable ht);

		void ProvisionFrontPageSubDomain(string siteindex, string sitename, string subdomainindex);

		void DestroyFrontPageSubDomain(string siteindex, string sitename, string subdomainindex);

		void ImportSubdomainPermissions(Hashtable ht);
	
		void ImportPermissions(string anonymoususer, string basepath);
	}
}
