using System;
using System.Collections;
using System.DirectoryServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32;
using XENROLLLib;

namespace CertificateManager
{
	/// <summary>
	/// The half of CertManager that 022's file lacks: requests and installs through the certificate
	/// enrollment control (CEnroll), the machine's personal ("MY") store through the framework's X509Store
	/// (where DefaultCertificateImporter adds the sites' default certificates), a site's certificate in the
	/// IIS metabase (SSLCertHash and its secure binding), and the organizations' certificates registered
	/// under HKLM\SOFTWARE\Minonex\SSL\&lt;organization&gt;.
	/// </summary>
	public partial class CertManager
	{
		private const int CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x00020000;
		private const int CRYPT_EXPORTABLE = 1;
		private const int CRYPT_MACHINE_KEYSET = 0x20;
		private const int KEY_LENGTH = 2048;
		private const int AT_KEYEXCHANGE = 1;
		private const int PROV_RSA_FULL = 1;
		private const string UsageServerAuthentication = "1.3.6.1.5.5.7.3.1";
		private const string DefaultCertificateName = "Minonex Default Site Certificate_";
		/// <summary>Where Windows keeps the properties of the machine store's certificates (by hash), which Mono's store does not keep.</summary>
		internal const string PropertiesKey = "SOFTWARE\\Microsoft\\SystemCertificates\\MY\\Certificates\\";

		// ---- the enrollment control ----

		/// <summary>A CEnroll object set up for a machine key of the server.</summary>
		private CEnroll CreateEnroll()
		{
			CEnroll enroll = new CEnroll();
			enroll.ProviderType = PROV_RSA_FULL;
			enroll.KeySpec = AT_KEYEXCHANGE;
			enroll.GenKeyFlags = (KEY_LENGTH << 16) | CRYPT_EXPORTABLE;
			enroll.ProviderFlags = CRYPT_MACHINE_KEYSET;
			enroll.RequestStoreFlags = CERT_SYSTEM_STORE_LOCAL_MACHINE;
			enroll.MyStoreFlags = CERT_SYSTEM_STORE_LOCAL_MACHINE;
			return enroll;
		}

		/// <summary>A PKCS#10 request (base64, without its armour) for the distinguished name, its key made in the machine's store.</summary>
		public string GenerateRequest(string DistinguishedName)
		{
			return CreateEnroll().createPKCS10(DistinguishedName, UsageServerAuthentication);
		}

		/// <summary>Installs the issued certificate (PKCS#7 or the certificate) with the key of its request.</summary>
		public void AcceptCertificate(string CertContents)
		{
			CreateEnroll().acceptPKCS7(CertContents);
		}

		// ---- the machine's personal store ----

		private delegate bool Match(X509Certificate2 cert);

		private static X509Store OpenStore(OpenFlags flags)
		{
			X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			store.Open(flags);
			return store;
		}

		/// <summary>The length of the DER element at the offset (tag, length and content); content: where its content starts.</summary>
		private static int Element(byte[] der, int at, out int content)
		{
			int length = der[at + 1];
			content = at + 2;
			if (length > 0x80)
			{
				int count = length & 0x7F;
				length = 0;
				for (int i = 0; i < count; i++)
					length = (length << 8) | der[content++];
			}
			return content - at + length;
		}

		/// <summary>
		/// The certificate's key identifier as Windows gives it (CERT_KEY_IDENTIFIER_PROP_ID): its subject key
		/// identifier, else the SHA-1 hash of its encoded SubjectPublicKeyInfo (the seventh element of the
		/// TBSCertificate, after the version).
		/// </summary>
		private static byte[] KeyId(X509Certificate2 cert)
		{
			X509SubjectKeyIdentifierExtension ski = cert.Extensions["2.5.29.14"] as X509SubjectKeyIdentifierExtension;
			if (ski != null)
				return Bytes(ski.SubjectKeyIdentifier);
			byte[] der = cert.RawData;
			int tbs, at, content;
			Element(der, 0, out tbs);
			Element(der, tbs, out at);
			if (der[at] == 0xA0)
				at += Element(der, at, out content);
			for (int i = 0; i < 5; i++)
				at += Element(der, at, out content);
			byte[] info = new byte[Element(der, at, out content)];
			Array.Copy(der, at, info, 0, info.Length);
			return SHA1.Create().ComputeHash(info);
		}

		private static byte[] Bytes(string hex)
		{
			byte[] data = new byte[hex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return data;
		}

		private static string Hex(byte[] data)
		{
			StringBuilder text = new StringBuilder();
			foreach (byte b in data)
				text.Append(b.ToString("X2"));
			return text.ToString();
		}

		/// <summary>The certificate's friendly name: the store's, else the one recorded where Windows keeps it (Mono's store keeps none).</summary>
		private static string FriendlyName(X509Certificate2 cert)
		{
			if (cert.FriendlyName != null && cert.FriendlyName != "")
				return cert.FriendlyName;
			RegistryKey properties = Registry.LocalMachine.OpenSubKey(PropertiesKey + cert.Thumbprint);
			if (properties == null)
				return "";
			try
			{
				return (string) properties.GetValue("FriendlyName", "");
			}
			finally
			{
				properties.Close();
			}
		}

		/// <summary>A certificate as the pages show it: CommonName, Issuer, ValidFrom, ValidTill (UTC), KeyId; and its Hash and FriendlyName.</summary>
		private static Hashtable Info(X509Certificate2 cert)
		{
			Hashtable info = new Hashtable();
			info["CommonName"] = cert.GetNameInfo(X509NameType.SimpleName, false);
			info["Issuer"] = cert.GetNameInfo(X509NameType.SimpleName, true);
			info["ValidFrom"] = cert.NotBefore.ToUniversalTime().ToString();
			info["ValidTill"] = cert.NotAfter.ToUniversalTime().ToString();
			info["KeyId"] = KeyId(cert);
			info["Hash"] = cert.GetCertHash();
			info["FriendlyName"] = FriendlyName(cert);
			return info;
		}

		/// <summary>
		/// The store's certificates that match (all, for null), keyed "certificate&lt;n&gt;" in the store's order (the
		/// ISP's lists take n for the row).
		/// </summary>
		private Hashtable Find(Match match)
		{
			Hashtable found = new Hashtable();
			X509Store store = OpenStore(OpenFlags.ReadOnly);
			try
			{
				foreach (X509Certificate2 cert in store.Certificates)
				{
					if (match == null || match(cert))
						found["certificate" + found.Count] = Info(cert);
				}
			}
			finally
			{
				store.Close();
			}
			return found;
		}

		/// <summary>The one certificate with the key id, or an error.</summary>
		private Hashtable FindKey(byte[] KeyId)
		{
			string id = Hex(KeyId);
			foreach (Hashtable info in Find(delegate(X509Certificate2 cert) { return Hex(CertManager.KeyId(cert)) == id; }).Values)
				return info;
			ThrowException("No certificate of the store has this key id");
			return null;
		}

		/// <summary>Deletes the store's first certificate that matches (and its recorded properties); false when there is none.</summary>
		private bool Delete(Match match)
		{
			X509Store store = OpenStore(OpenFlags.ReadWrite);
			try
			{
				foreach (X509Certificate2 cert in store.Certificates)
				{
					if (match(cert))
					{
						store.Remove(cert);
						Registry.LocalMachine.DeleteSubKeyTree(PropertiesKey + cert.Thumbprint, false);
						return true;
					}
				}
				return false;
			}
			finally
			{
				store.Close();
			}
		}

		/// <summary>Every certificate of the machine's personal store.</summary>
		public Hashtable EnumCerts()
		{
			return Find(null);
		}

		/// <summary>The certificates registered to the organization.</summary>
		public Hashtable EnumCerts(string Organization)
		{
			ArrayList ids = new ArrayList();
			RegistryKey org = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\SSL\\" + Organization);
			if (org == null)
				return new Hashtable();
			try
			{
				foreach (string name in org.GetValueNames())
					ids.Add(Hex((byte[]) org.GetValue(name)));
			}
			finally
			{
				org.Close();
			}
			return Find(delegate(X509Certificate2 cert) { return ids.Contains(Hex(KeyId(cert))); });
		}

		/// <summary>Registers the installed certificate of the file (PEM or DER) to the organization: value named by the file, its key id.</summary>
		public void OrgRegisterCert(string Organization, string CertFilePath)
		{
			string hash = Hex(new X509Certificate(CertFilePath).GetCertHash());
			Hashtable info = null;
			foreach (Hashtable found in Find(delegate(X509Certificate2 cert) { return cert.Thumbprint == hash; }).Values)
				info = found;
			if (info == null)
				ThrowException("The certificate of " + CertFilePath + " is not installed");
			RegistryKey org = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Minonex\\SSL\\" + Organization);
			try
			{
				org.SetValue(CertFilePath, (byte[]) info["KeyId"]);
			}
			finally
			{
				org.Close();
			}
		}

		/// <summary>Deletes the certificate with the key id from the store.</summary>
		public void UnInstallCert(byte[] KeyId)
		{
			string id = Hex(KeyId);
			if (!Delete(delegate(X509Certificate2 cert) { return Hex(CertManager.KeyId(cert)) == id; }))
				ThrowException("No certificate of the store has this key id");
		}

		/// <summary>Deletes the default certificate that DefaultCertificateImporter installed for the site.</summary>
		public void DeleteDefaultCertificate(string siteName)
		{
			Delete(delegate(X509Certificate2 cert) { return FriendlyName(cert) == DefaultCertificateName + siteName + "_"; });
		}

		// ---- a site's certificate in the IIS metabase ----

		private static DirectoryEntry Site(int SiteId)
		{
			return new DirectoryEntry("IIS://localhost/W3SVC/" + SiteId);
		}

		/// <summary>The site's certificate (as EnumCerts gives one), or an empty table when it has none.</summary>
		public Hashtable GetSiteCertInfo(int SiteId)
		{
			DirectoryEntry site = Site(SiteId);
			object hash = site.Properties["SSLCertHash"].Value;
			site.Close();
			if (hash == null)
				return new Hashtable();
			string thumbprint = Hex((byte[]) hash);
			foreach (Hashtable info in Find(delegate(X509Certificate2 cert) { return cert.Thumbprint == thumbprint; }).Values)
				return info;
			return new Hashtable();
		}

		/// <summary>
		/// Binds the certificate with the key id to the site: its hash and store in the metabase, and the secure
		/// binding on port 443 of the site's address (its first binding's).
		/// </summary>
		public void AssignCertToSite(int SiteId, byte[] KeyId)
		{
			Hashtable info = FindKey(KeyId);
			DirectoryEntry site = Site(SiteId);
			string address = "";
			if (site.Properties["ServerBindings"].Count > 0)
			{
				string binding = (string) site.Properties["ServerBindings"][0];
				address = binding.Substring(0, binding.IndexOf(':'));
			}
			site.Properties["SSLCertHash"].Value = info["Hash"];
			site.Properties["SSLStoreName"].Value = "MY";
			site.Properties["SecureBindings"].Value = address + ":443:";
			site.CommitChanges();
			site.Close();
		}

		/// <summary>Binds the site's default certificate (named for its id by DefaultCertificateImporter) to it.</summary>
		public void AssignDefaultCertificate(int SiteId)
		{
			string name = DefaultCertificateName + SiteId + "_";
			foreach (Hashtable info in Find(delegate(X509Certificate2 cert) { return FriendlyName(cert) == name; }).Values)
			{
				AssignCertToSite(SiteId, (byte[]) info["KeyId"]);
				return;
			}
			ThrowException("The site " + SiteId + " has no default certificate");
		}

		/// <summary>Takes the certificate and its secure binding off the site.</summary>
		public void RemoveCertFromSite(int SiteId)
		{
			DirectoryEntry site = Site(SiteId);
			site.Properties["SSLCertHash"].Clear();
			site.Properties["SSLStoreName"].Clear();
			site.Properties["SecureBindings"].Clear();
			site.CommitChanges();
			site.Close();
		}
	}
}
