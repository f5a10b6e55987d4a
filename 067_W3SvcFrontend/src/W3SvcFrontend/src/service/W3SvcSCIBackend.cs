/*
 * Exposes application pool, standard component and SSL certificate operations for a service
 * component instance as typed methods over the inherited Invoke. Each method builds an object
 * array whose order must match the remote method's parameters, calls Invoke with the method name,
 * and casts the untyped result to the declared return type. The site-level SSL methods take an
 * organization name and site index alongside their own data. W3SvcISPAdminPage throws when asked
 * for an instance whose Config is still null.
 */
using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using IIS = w3svcCommon.IIS;

namespace Minonex.Services.w3svc
{
	//B Modelled on the Service Component Instance Fronend Backend
	public class W3SvcSCIBackend : ServiceComponentInstanceBackendWrapper
	{
		//B Config file
		public W3SvcSCIConfig Config = null;
	    
		//B Retrieve the list of application pools and their properties.
		public LanmeFen.WVH.EDictionary GetApplicationPoolList()
		{
			return (LanmeFen.WVH.EDictionary)Invoke("GetApplicationPoolList", new object[]{});
		}
		//B Retrieve properties of an application pool
		public LanmeFen.WVH.EDictionary GetApplicationPoolProperties(System.String poolname)
		{
			object[] _args = new object[] {
				poolname };
			return (LanmeFen.WVH.EDictionary)Invoke("GetApplicationPoolProperties", _args);
		}              
		//B Set properties of an application pool
		public LanmeFen.WVH.EDictionary SetApplicationPoolProperties(System.String poolname, System.Collections.Hashtable props)
		{

			object[] _args = new object[] {
				poolname, props };
			// props is sent as-is; W3SVCAppPoolsConfigure removes the AppPoolId entry first and
			// passes that id separately as poolname.
			return (LanmeFen.WVH.EDictionary)Invoke("SetApplicationPoolProperties", _args);
		}
		//B Retrieve the list of standard components
		public LanmeFen.WVH.EDictionary ListStandardComponents()
		{
			return (LanmeFen.WVH.EDictionary)Invoke("ListStandardComponents", new object[]{});
		}

		//B Upload a standard component to the backend server.
		public System.String uploadStandardComponent(byte[] data, System.String filename)
		{
			object[] _args = new object[] { data, filename};

			return (System.String)Invoke("uploadStandardComponent", _args);
		}
	    
		//B Remove a standard component from backend.
		public bool removeStandardComponent(System.String filename)
		{
			object[] _args = new object[] {
				filename};
			return (bool)Invoke("removeStandardComponent", _args);		
		}


		#region SSL related functions


		public string SSLGenerateRequest(W3SVCSSLCertificate newData, String strOrgName, int intSiteIndex)
		{
			// The certificate object is flattened into an EDictionary with Class2EDictionary so it
			// can travel in the argument array.
			LanmeFen.WVH.EDictionary Request = (LanmeFen.WVH.EDictionary)LanmeFen.WVH.EDictionary.Class2EDictionary(newData) ;

			object[] _args = new object[] { Request, strOrgName ,intSiteIndex};
			return (string)Invoke("SSLGenerateRequest", _args);
		}


		public System.Collections.ArrayList SSLEnumerateCertificateForSite()
		{
			System.Collections.ArrayList certlist = new System.Collections.ArrayList();

		
			LanmeFen.WVH.EDictionary certificates = ((LanmeFen.WVH.EDictionary)Invoke("SSLEnumerateCertificateForSite", new object[]{}));
			// Keys are cast to object[] and each is taken as a string; the values are copied into
			// the list in key order, so an empty result gives an empty list.
			foreach(string sKey in (object [])certificates.Keys)
			{
				certlist.Add(certificates[sKey]);
			}

			return certlist; 
		}

		public LanmeFen.WVH.EDictionary SSLEnumerateCertificatesForSite()
		{
			// Calls the same remote method as SSLEnumerateCertificateForSite but returns the
			// dictionary itself, keeping the keys.
			LanmeFen.WVH.EDictionary certificates = ((LanmeFen.WVH.EDictionary)Invoke("SSLEnumerateCertificateForSite", new object[]{}));
			return certificates; 
		}


		public void SSLInstallCertForSite(string CertificateText, String strOrgName, int intSiteIndex)
		{
			object[] _args = new object[] { CertificateText, strOrgName , intSiteIndex};
			Invoke("SSLInstallCertForSite", _args);
		}

		public void SSLAssignCertificateToSite(byte[] KeyId, int intSiteIndex, string strOrgName )
		{
			// Here the site index comes before the organization name, unlike the other SSL
			// methods, so keep this order when editing.
			object[] _args = new object[] { KeyId, intSiteIndex ,strOrgName};
			Invoke("SSLAssignCertificateToSite", _args);
		}


		public void SSLRemoveCertificateFromSite(String strOrgName, int intSiteIndex)
		{
			object[] _args = new object[] { strOrgName ,intSiteIndex};
			Invoke("SSLRemoveCertificateFromSite", _args);
		}

		public void SSLUninstallCertificate(byte[] KeyId, string strOrgName, int intSiteIndex)
		{
			object[] _args = new object[] { KeyId, strOrgName,intSiteIndex};
			Invoke("SSLUninstallCertificate", _args);
		}

		public W3SVCSSLCertificate SSLGetSiteCertInfo(String strOrgName, int intSiteIndex)
		{
			// The returned EDictionary is mapped onto a fresh W3SVCSSLCertificate by
			// EDictionary2Class.
			W3SVCSSLCertificate theW3SVCCertificate = (W3SVCSSLCertificate)LanmeFen.WVH.EDictionary.EDictionary2Class(
				(LanmeFen.WVH.EDictionary)Invoke("SSLGetSiteCertInfo", new object[]{strOrgName, intSiteIndex}), new W3SVCSSLCertificate());
			return theW3SVCCertificate;
		}


		public bool GetRequiresSSLFlag()
		{
			return (bool)Invoke("GetRequiresSSLFlag", new object[]{});
		}


		public void SetRequiresSSLFlag(bool newFlag)
		{
			object[] _args = new object[] { newFlag };
			Invoke("SetRequiresSSLFlag", _args);
		}

		#endregion


	}
}
