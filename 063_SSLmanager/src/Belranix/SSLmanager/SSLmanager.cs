/*
 * Wraps certificate operations on a CertManager for one organization and one IIS site, creating a
 * fresh CertManager inside each method. The organization name and site id are set by the
 * two-argument constructor or by SetSiteInfo, and methods that need them throw while they are
 * still null or zero. Deriving from MarshalByRefObject lets callers in another application domain
 * use an instance by reference. AssignOpenSSLDefaultCertificate runs a chain of external processes
 * and stops at the first failing step. RequireSSL reads and writes the site's IIS metabase through
 * DirectoryServices.
 */
namespace SSL 
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Diagnostics;
	using CertificateManager;
	using System.DirectoryServices;

	public class SSLManager:MarshalByRefObject
	{
		/// <summary>
		/// Returns its argument unchanged, so the message ids below become the exception text as
		/// they are.
		/// </summary>
		public static string _(string str)
		{
			return str;
		}

		const int SHA1 = 0x00008004;
	 	const int CRYPT_MACHINE_KEYSET = 0x20;
		const int CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x00020000; 
		const int CRYPT_EXPORTABLE = 1;
		const int KEY_LENGTH = 1024;
		const int AT_KEYEXCHANGE = 1;
		const int PROV_RSA_FULL = 1;

		private String Organization;
		private int Id;
		const String UsageServerAuthentication = "1.3.6.1.5.5.7.3.1";


		private void notimplemented()
		{
			throw new Exception(_("MSGID_WVH_2504AC40"));
		}

		/// <summary>
		/// An empty organization name passes this check; only null and a site id of zero are
		/// rejected.
		/// </summary>
		public SSLManager(String OrganizationName, int SiteID) 
		{
			if(OrganizationName == null || SiteID == 0) {
				throw new Exception(_("MSGID_WVH_288D73E6"));
			}
			Organization = OrganizationName;
			Id=SiteID;
		}
		/// <summary>
		/// Leaves both fields unset, so the organization and site methods throw until SetSiteInfo
		/// is called.
		/// </summary>
		public SSLManager()
		{
			Organization = null;
			Id =0;
		}	
		/// <summary>
		/// Applies the same check as the constructor, then replaces both values together.
		/// </summary>
		public void SetSiteInfo(String OrganizationName, int SiteID) 
		{
			if(OrganizationName==null || SiteID == 0) {
				throw new Exception(_("MSGID_WVH_288D73E6"));
			}
			Organization = OrganizationName;
			Id = SiteID;
		}

		/// <summary>
		/// GenerateRequest
		/// </summary>
		/// <param name="RequestProperties"></param>
		/// <returns></returns>
		public String GenRequest(Hashtable RequestProperties)  
		{
			CertManager localCM = new CertManager();
			String strDN = "";
			String Request;
			
			// Builds semicolon-separated KEY="value" pairs from the table, in the order C, S, L,
			// E, O, OU, CN. A missing key yields null, which concatenates as empty, so Country
			// "US" with no State gives C="US";S="";...
			strDN = "C=\"" + RequestProperties["Country"] + "\";"  
					+ "S=\"" + RequestProperties["State"] + "\";"  
					+ "L=\"" + RequestProperties["Location"] + "\";"  
					+ "E=\"" + RequestProperties["Email"] + "\";"  
					+ "O=\"" + RequestProperties["Organization"] + "\";"
					+ "OU=\"" + RequestProperties["OrgUnit"] + "\";"  
					+ "CN=\"" + RequestProperties["CommonName"] + "\"";
			
			
			// Wraps the CertManager output in PEM markers. The BEGIN line ends in a newline, but
			// nothing is added before END, so the generated text's own line ending decides where
			// END starts.
			Request = "-----BEGIN CERTIFICATE REQUEST-----\n";
			Request += localCM.GenerateRequest(strDN);
			Request += "-----END CERTIFICATE REQUEST-----";
			
			return Request;
		}
		
		/// <summary>
		/// Install Cert For Organization
		/// </summary>
		/// <param name="CertContents"></param>
		/// <param name="CertFilePath"></param>
		public void InstallCertForOrganization(String CertContents, String CertFilePath) 
		{
			// The certificate is accepted first, so if that throws, no file is written and nothing
			// is registered. CreateText overwrites any existing file, and the file is then
			// registered by its path under the stored organization.
			CertManager CM = new CertManager();
			CM.AcceptCertificate(CertContents);			
			StreamWriter s = File.CreateText(CertFilePath);
			s.Write(CertContents);
			s.Flush();
			s.Close();
			CM.OrgRegisterCert(Organization,CertFilePath);
		}
		
		/// <summary>
		/// Install Cert For Reseller
		/// </summary>
		/// <param name="CertContents"></param>
		public void InstallCertForReseller(String CertContents) 
		{
			CertManager CM = new CertManager();
			CM.AcceptCertificate(CertContents);
		}

		/// <summary>
		/// Assign Default Certificates
		/// </summary>
		/// <param name="siteID"></param>
		public void AssignDefaultCertificate(int siteID) 
		{
			CertManager CM = new CertManager();
			CM.AssignDefaultCertificate(siteID);
		}

		/// <summary>
		/// Assign OpenSSL Default Certificate
		/// </summary>
		/// <param name="siteID"></param>
		/// <param name="path"></param>
		/// <param name="OrgConfig"></param>
		public void AssignOpenSSLDefaultCertificate(int siteID, String path, Hashtable OrgConfig) 
		{
			// Turns 16 random bytes into 32 uppercase hex characters by removing BitConverter's
			// dashes. The same password encrypts the key, protects the .pfx file and is passed to
			// the importer.
			byte[] secret = new byte[16];
			System.Security.Cryptography.RandomNumberGenerator.Create().GetBytes(secret);
			String password = BitConverter.ToString(secret).Replace("-", "");
			// With prompt = no, openssl takes the subject from this file instead of asking for it.
			// A missing OrgConfig key is written as an empty value.
			StreamWriter s = File.CreateText(path + "\\site.cnf");
			s.WriteLine("[req]");
			s.WriteLine("default_bits           = 1024");
			s.WriteLine("distinguished_name     = req_distinguished_name");
			s.WriteLine("prompt                 = no");
			s.WriteLine("output_password        = {0}", password);
			s.WriteLine("");
			s.WriteLine("[ req_distinguished_name ]");
			s.WriteLine("C                      = {0}",OrgConfig["C"]);
			s.WriteLine("ST                     = {0}",OrgConfig["ST"]);
			s.WriteLine("L                      = {0}",OrgConfig["L"]);
			s.WriteLine("O                      = {0}",OrgConfig["O"]);
			s.WriteLine("OU                     = {0}",OrgConfig["OU"]);
			s.WriteLine("CN                     = {0}",OrgConfig["CN"]);
			s.WriteLine("emailAddress           = {0}",OrgConfig["emailAddress"]);
			s.Close();

			String argument;
			Process proc;
			
			// Creates a self-signed certificate valid for 1095 days and writes it, with its
			// encrypted key, into path.
			argument = "req -new -x509 -out \"" + path + "\\cacert.pem\" " + "-keyout \"" + path + "\\cacertpvtkey.pem\" -days 1095 -config \"" + path + "\\site.cnf\"";
			proc = Process.Start("openssl",argument);
			// Each step waits for its process and checks the exit code, so a failed step stops the
			// chain before later steps read files it never wrote.
			proc.WaitForExit();
			if(proc.ExitCode != 0) {
				throw new Exception("openssl req exited with code " + proc.ExitCode);
			}

			// Packs the certificate and key into file.pfx. The friendly name ends in the site id,
			// for example _5_ for site 5. -passin decrypts the key and -password protects the
			// output.
			argument = "pkcs12 -export -in \"" + path + "\\cacert.pem\" " + "-inkey \"" + path + "\\cacertpvtkey.pem\" -out \"" + path + "\\file.pfx\" -name \"Minonex Default Site Certificate_" + siteID + "_\"" + " -password pass:" + password + " -passin pass:" + password;

			proc = Process.Start("openssl",argument);
			proc.WaitForExit();
			if(proc.ExitCode != 0) {
				throw new Exception("openssl pkcs12 exited with code " + proc.ExitCode);
			}

			// The .pfx path is quoted and the password follows it as a second argument.
			argument = "\"" + path + "\\file.pfx\" " + password;
			proc = Process.Start("DefaultCertificateImporter.exe",argument);
			proc.WaitForExit();
			if(proc.ExitCode != 0) {
				throw new Exception("DefaultCertificateImporter exited with code " + proc.ExitCode);
			}

			// Runs only after a successful import. The generated files are left in path.
			CertManager CM = new CertManager();
			CM.AssignDefaultCertificate(siteID);
		}

		/// <summary>
		/// Enumerate Cert For Organization
		/// </summary>
		/// <returns></returns>
		public Hashtable EnumerateCertForOrganization() 
		{
			CertManager CM = new CertManager();
			if(Organization == null) {
				throw new Exception(_("MSGID_WVH_18CAF69D"));
			}
			// Passes the organization name; the reseller variant calls EnumCerts without one.
			return CM.EnumCerts(Organization);
		}
		
		/// <summary>
		/// Enumerate Cert For Reseller
		/// </summary>
		/// <returns></returns>
		public Hashtable EnumerateCertForReseller() 
		{
			CertManager CM = new CertManager();
			return CM.EnumCerts();
		}

		/// <summary>
		/// Uses the given id without the zero check that the parameterless overload applies to the
		/// stored Id.
		/// </summary>
		public Hashtable GetSiteCertInfo(int SiteId) 
		{
			CertManager CM= new CertManager();
			return CM.GetSiteCertInfo(SiteId);
		}
		public Hashtable GetSiteCertInfo() 
		{
			if(Id == 0) {
				throw new Exception(_("MSGID_WVH_1A6966E2"));
			}
			CertManager CM= new CertManager();
			return CM.GetSiteCertInfo(Id);
		}

		/// <summary>
		/// KeyId selects the certificate that CertManager binds to the stored site.
		/// </summary>
		public void AssignCertToSite(byte[] KeyId) 
		{
			CertManager CM= new CertManager();
			if(Id == 0) {
				throw new Exception(_("MSGID_WVH_1A6966E2"));
			}
			CM.AssignCertToSite(Id,KeyId);
		}
		public void RemoveCertFromSite() 
		{
			CertManager CM= new CertManager();
			if(Id == 0) {
				throw new Exception(_("MSGID_WVH_1A6966E2"));
			}
			CM.RemoveCertFromSite(Id);
		}
		
		/// <summary>
		/// UnRegister Cert From Organization
		/// </summary>
		/// <param name="KeyId"></param>
		public void UnRegisterCertFromOrganization(byte[] KeyId) 
		{
			CertManager CM= new CertManager();
			if(Organization == null) {
				throw new Exception(_("MSGID_WVH_18CAF69D"));
			}
			CM.OrgUnRegisterCert(Organization, KeyId);
		}
	
		/// <summary>
		/// Delete Default Certificate
		/// </summary>
		/// <param name="siteName"></param>
		public void DeleteDefaultCertificate(String siteName) 
		{
			CertManager CM = new CertManager();
			CM.DeleteDefaultCertificate(siteName);
		}

		/// <summary>
		/// UnInstall Cert For Organization
		/// </summary>
		/// <param name="KeyId"></param>
		/// <param name="certPath"></param>
		public void UnInstallCertForOrganization(byte[] KeyId, String certPath)
		{
			if(Organization == null) {
				throw new Exception(_("MSGID_WVH_18CAF69D"));
			}

			CertManager CM= new CertManager();

			// The certificate is uninstalled before the file is touched. Any error from deleting
			// the file is swallowed, so the call still succeeds once the certificate is gone.
			CM.UnInstallCert(Organization, KeyId);
			try {
				FileInfo certFile = new FileInfo(certPath);
				certFile.Delete();
			}catch(Exception) {
			}
		}
		
		/// <summary>
		/// UnInstall Cert For Reseller
		/// </summary>
		/// <param name="KeyId"></param>
		public void UnInstallCertForReseller(byte []KeyId)
		{
			CertManager CM= new CertManager();
			CM.UnInstallCert(KeyId);
		}

		/// <summary>
		/// Import Certificate For Organization 
		/// </summary>
		/// <param name="Organization"></param>
		/// <param name="CertContents"></param>
		public void ImportCertForOrganization(String Organization, String CertContents)
		{
			notimplemented();
		}
		
		/// <summary>
		/// ImportCertForReseller
		/// </summary>
		/// <param name="CertContents"></param>
		public void ImportCertForReseller(String CertContents)
		{
			notimplemented();
		}

		/// <summary>
		/// ExportCertForOrganization
		/// </summary>
		/// <param name="Organization"></param>
		/// <param name="KeyId"></param>
		/// <returns></returns>
		public String ExportCertForOrganization(String Organization, byte[] KeyId)
		{
			notimplemented();
			return "";
		}
		
		/// <summary>
		/// ExportCertForReseller
		/// </summary>
		/// <param name="KeyId"></param>
		/// <returns></returns>
		public String ExportCertForReseller(byte []KeyId) 
		{
			notimplemented();
			return "";
		}

		/// <summary>
		/// Addresses the ROOT directory of site Id through the ADSI IIS provider.
		/// </summary>
		public bool RequireSSL 
		{
			get {
				int AccessSSLFlags= 0x0;
				if (Id == 0) {
					throw new Exception(_("MSGID_WVH_1A6966E2"));
				}
                DirectoryEntry EntiryGetSSLRequire = new DirectoryEntry("IIS://localhost/W3SVC/" + Id + "/ROOT");
				AccessSSLFlags = (int)EntiryGetSSLRequire.Properties["AccessSSLFlags"][0];	
				// Returns true only when the flags equal exactly 0x8. A value with 0x8 plus other
				// bits, such as 0x108, reads as false.
				if(AccessSSLFlags == 0x8) {
					return true;
				} else {
					return false;
				}

			}
			set {
				int AccessSSLFlags=0x0;
				// Writes either 0x8 or 0, so setting false clears every AccessSSLFlags bit, not
				// just 0x8.
				if(value == true) {
					AccessSSLFlags = 0x8;
				}

				if (Id == 0) {
					throw new Exception(_("MSGID_WVH_1A6966E2"));
				}
                DirectoryEntry EntitySSLRequire = new DirectoryEntry("IIS://localhost/W3SVC/" + Id + "/ROOT");
				EntitySSLRequire.Invoke("Put",new Object [] {"AccessSSLFlags",AccessSSLFlags});
				// Put only stages the value; CommitChanges writes it to the metabase.
				EntitySSLRequire.CommitChanges();
			}
		}

	} //SSLManager
}//SSL
