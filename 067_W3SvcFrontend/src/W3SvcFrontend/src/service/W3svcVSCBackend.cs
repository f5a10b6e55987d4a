using System;
using System.IO;
using System.Collections;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using IIS = w3svcCommon.IIS;

namespace Minonex.Services.w3svc
{
	//B Modelled on the Service Component Frontend Backend
	public class W3SvcVSCBackend : VirtualServiceComponentBackendWrapper
	{
		//B Config file
		public W3SvcVSCConfig Config = null;

		public W3SvcVSCBackend(): base(){}

		// Function for retreiving site name
		public System.String GetSiteName()
		{
			return (System.String)Invoke("GetSiteName", new object[]{} );
		}

		// Function to list subdomains
		public LanmeFen.WVH.EDictionary ListSubDomains()
		{
			return (LanmeFen.WVH.EDictionary)Invoke("ListSubDomains", new object[]{});
		}

		//! Create a subdomain.
		/*!
			\param data A dictionary with keys and values corresponding to the
				fields in the WGenerallConfigure.aspx web page.
		*/
		public void CreateSubDomain(LanmeFen.WVH.EDictionary data)
		{
			object[] _args = new object[] { data };
			Invoke("CreateSubDomain", _args);
		}

		//! Edit a subdomain.
		/*!
			\param data A dictionary with keys and values corresponding to the
				fields in the WGenerallConfigure.aspx web page.
		*/
		public void EditSubDomain(LanmeFen.WVH.EDictionary data)
		{
			object[] _args = new object[] { data };
			Invoke("EditSubDomain", _args);
		}

		//! Get details about a subdomain.
		/*!
			\param metaid The unique ID of the subdomain.
			\return A dictionary with keys and values corresponding to the
				fields in the WGenerallConfigure.aspx web page.
		*/
		public LanmeFen.WVH.EDictionary GetSubDomainInfo(System.String metaid)
		{
			object[] _args = new object[] { metaid };
			return (LanmeFen.WVH.EDictionary)Invoke("GetSubDomainInfo", _args);
		}

		//! Delete a subdomain.
		/*!
			\param metaid The unique IIS metabase ID of the subdomain to 
				remove.
		*/
		public void DeleteSubDomain(System.String metaid)
		{
			object[] _args = new object[] { metaid };
			Invoke("DeleteSubDomain", _args);
		}

		//! Associate an IP/domain with a subdomain.
		/*!
			\param data A dictionary with keys and values corresponding to the
				fields in the W3svcAdminBoundManageORG.aspx web page.
		*/
		public void AddHostHeader(LanmeFen.WVH.EDictionary data)
		{
			object[] _args = new object[] { data };
			Invoke("AddHostHeader", _args);
		}

		//! Edit an IP/domain associated with a subdomain.
		/*!
			\param olddata A dictionary with the following keys:
				
				\li metaid: This is the subdomain metabase ID
				\li hostheader The host header value associated with this 
					subdomain.
				\li port This is the port of the host header association.
				\li ipaddr\This is the IP address of the host header 
					association.
			\param newdata A dictionary with the keys hostheader, port and 
				ipaddress. The metaid is ignored if specified.
		*/
		public void EditHostHeader(LanmeFen.WVH.EDictionary olddata, LanmeFen.WVH.EDictionary newdata)
		{
			object[] _args = new object[] {olddata, newdata };
			Invoke("EditHostHeader", _args);
		}

		//! Disassociate an IP/domain from a subdomain.
		/*!
			\param data A dictionary with the same structure as provided by
				EditHostHeader.
		*/
		public void RemoveHostHeader(LanmeFen.WVH.EDictionary data)
		{
			object[] _args = new object[] { data };
			Invoke("RemoveHostHeader", _args);
		}

		//! Get a list of all IP/domain associations for a site.
		public LanmeFen.WVH.EDictionary ListHostHeader()
		{
			return (LanmeFen.WVH.EDictionary)Invoke("ListHostHeader", new object[]{});
		}

		//! Add mime type association for this instance
		public void AddMimeType(LanmeFen.WVH.EDictionary data)
		{
			object[] _args = new object[] { data };
			Invoke("AddMimeType", _args);
		}

		//! Remove mime type association for this instance
		public void RemoveMimeType(LanmeFen.WVH.EDictionary data)
		{
			object[] _args = new object[] { data };
			Invoke("RemoveMimeType", _args);
		}

		//! Get a list of all mime type associations for this instance.
		public LanmeFen.WVH.EDictionary ListMimeType()
		{
			return (LanmeFen.WVH.EDictionary)Invoke("ListMimeType", new object[]{});
		}

		//! Get a web address that can be used to view the log files.
		public System.String GetLogFileURL()
		{
			return (System.String)Invoke("GetViewLogUrl", new object[]{});
		}

		//! Create a new virtual directory.
		/*! 
			\param parentpath This is the path to the new directory's parent. 
			\param name This is the name of the new directory.
			\param homedir This is the path to the actual directory in the
				file system.
		*/
		public void CreateVirtutalDirectory(System.String parentpath, System.String name, System.String homedir)
		{
			object[] _args = new object[] { parentpath, name, homedir};
			Invoke("CreateVirtualDirectory", _args);
		}

		//! Change a virtual directory's file system path
		/*! 
			\param name The full relative web path of the vdir to edit.
			\param homedir The new file system mapping for this vdir.
		*/
		public void SetVirtualDirectoryPath(System.String name, System.String homedir)
		{
			object[] _args = new object[] { name, homedir};
			Invoke("SetVirtualDirectoryPath", _args);
		}

		//! Get the file system path for a virtual directory.
		/*!
			\param parentPath The web parent directory's path.
			\param name The name of the directory.
		*/
		public System.String GetVirtualDirectoryPath(System.String parentPath, System.String name)
		{
			object[] _args = new object[] {parentPath, name};
			return (System.String)Invoke("GetVirtualDirectoryPath", _args);
		}

		//! Remove a virtual directory.
		/*!
			\param parentpath This is the vdir's parent path.
			\param name This is the name of the vdir to remove.
		*/
		public void RemoveVirtualDirectory(System.String parentpath, System.String name)
		{
			object[] _args = new object[] {parentpath, name};
			Invoke("RemoveVirtualDirectory", _args);
		}

		//! Get a the virtual directory listing for a given path in the current
		//  site.
		/*!
			\param currdir This is the currently selected directory.
			\return This is a hashtable with these keys:
				\li vdirs: an array of vdir names that are children
				of the current directory.
				\li currentVdir is the name of the current vdir (which will either
			be / or the currdir path).
				\li currentVdirPath. This contains the current vdir's file system 
				path.

				
				PLEASE NOTE. Due to our IIS implementation, vdir paths
				will *not* have a preceding '/' in normal cases or '//' for
				the root vdir. This makes it hard to have this information
				returned in the hashtable since it won't map correctly
				in the HTML output.
			\sa w3svcCommon/IIS.cs:IIS
		*/
		public LanmeFen.WVH.EDictionary ListVirtualDirectory(System.String currdir)
		{
			object[] _args = new object[] { currdir };
			return (LanmeFen.WVH.EDictionary) Invoke("ListVirtualDirectory", _args);
		}
	
		public void SetCustomError(System.String ErrorCode, System.String MessageType, System.String Path)
		{
			object[] _args = new object[] { ErrorCode, MessageType, Path};
			Invoke("SetCustomError", _args);
		}
		
		public LanmeFen.WVH.EDictionary GetCustomError(System.String errorcode)
		{
			object[] _args = new object[] { errorcode };
			return (LanmeFen.WVH.EDictionary) Invoke("GetCustomError", _args);
		}
		public LanmeFen.WVH.EDictionary ListCustomErrors()
		{
			
			return (LanmeFen.WVH.EDictionary)Invoke("ListCustomErrors", new object[]{});
		}
		public void UploadCustomErrorFile(byte[] data, System.String filename)
		{
			object[] _args = new object[] { data, filename};
			Invoke("UploadCustomErrorFile", _args);
		}

		public void SetLogSchedule(int intSiteIndex, int intLogFilePeriod, int intFileSize)
		{
			object[] _args = new object[] { intSiteIndex, intLogFilePeriod, intFileSize};
			Invoke("SetLogSchedule", _args);
		}

		public int GetLogSchedule(int intSiteIndex)
		{
			object[] _args = new object[] { intSiteIndex };
			return ((int)Invoke("GetLogSchedule", _args));
		}

		public int GetLogFileSize(int intSiteIndex)
		{
			object[] _args = new object[] { intSiteIndex };
			return ((int)Invoke("GetLogFileSize", _args));
		}


		#region SSL related functions


		public string SSLGenerateRequest(W3SVCSSLCertificate newData)
		{
			object[] _args = new object[] {
				(LanmeFen.WVH.EDictionary)LanmeFen.WVH.EDictionary.Class2EDictionary(newData) };
			return (string)Invoke("SSLGenerateRequest", _args);
		}


		public System.Collections.ArrayList SSLEnumerateCertificateForSite()
		{
			System.Collections.ArrayList certlist = new System.Collections.ArrayList();

			LanmeFen.WVH.EDictionary certificates = ((LanmeFen.WVH.EDictionary)Invoke("SSLEnumerateCertificateForSite", new object[]{}));
			foreach(string sKey in (object [])certificates.Keys)
			{
				certlist.Add(certificates[sKey]);
			}

			return certlist; 
		}

		public LanmeFen.WVH.EDictionary SSLEnumerateCertificatesForSite()
		{
			LanmeFen.WVH.EDictionary certificates = ((LanmeFen.WVH.EDictionary)Invoke("SSLEnumerateCertificateForSite", new object[]{}));
			return certificates; 
		}


		public void SSLInstallCertForSite(string CertificteText)
		{
			object[] _args = new object[] { CertificteText };
			Invoke("SSLInstallCertForSite", _args);
		}

		public void SSLAssignCertificateToSite(byte[] KeyId)
		{
			object[] _args = new object[] { KeyId };
			Invoke("SSLAssignCertificateToSite", _args);
		}


		public void SSLRemoveCertificateFromSite()
		{
			Invoke("SSLRemoveCertificateFromSite", new object[]{});
		}

		public void SSLUninstallCertificate(byte[] KeyId)
		{
			object[] _args = new object[] { KeyId };
			Invoke("SSLUninstallCertificate", _args);
		}

		public W3SVCSSLCertificate SSLGetSiteCertInfo()
		{
			W3SVCSSLCertificate theW3SVCCertificate = (W3SVCSSLCertificate)LanmeFen.WVH.EDictionary.EDictionary2Class(
				(LanmeFen.WVH.EDictionary)Invoke("SSLGetSiteCertInfo", new object[]{}), new W3SVCSSLCertificate());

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
