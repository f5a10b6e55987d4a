using System;
using System.Collections;
using System.DirectoryServices;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32;

namespace CertificateManager
{
	/// <summary>
	/// The half of CertManager that 022's file lacks: requests and installs through the certificate
	/// enrollment control (CEnroll, a COM class), the machine's personal ("MY") store through crypt32
	/// (Module's declarations), a site's certificate in the IIS metabase (SSLCertHash), and the
	/// organizations' certificates registered under HKLM\SOFTWARE\Minonex\SSL\&lt;organization&gt;.
	/// </summary>
	public unsafe partial class CertManager
	{
		private const uint CERT_STORE_PROV_SYSTEM_A = 9;
		private const uint CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x00020000;
		private const uint CERT_SHA1_HASH_PROP_ID = 3;
		private const uint CERT_FRIENDLY_NAME_PROP_ID = 11;
		private const uint CERT_KEY_IDENTIFIER_PROP_ID = 20;
		private const uint CERT_NAME_SIMPLE_DISPLAY_TYPE = 4;
		private const uint CERT_NAME_ISSUER_FLAG = 1;
		private const uint COINIT_APARTMENTTHREADED = 2;
		private const uint CLSCTX_INPROC_SERVER = 1;
		private const int CRYPT_EXPORTABLE = 1;
		private const int CRYPT_MACHINE_KEYSET = 0x20;
		private const int KEY_LENGTH = 1024;
		private const int AT_KEYEXCHANGE = 1;
		private const int PROV_RSA_FULL = 1;
		private const string UsageServerAuthentication = "1.3.6.1.5.5.7.3.1";
		private const string DefaultCertificateName = "Minonex Default Site Certificate_";
		private static readonly Guid CLSID_CEnroll = new Guid("43F8F289-7A20-11D0-8F06-00C04FC295E1");
		private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

		// ---- the enrollment control ----

		/// <summary>A CEnroll object set up for a machine key of the server.</summary>
		private object CreateEnroll()
		{
			Module.CoInitializeEx(null, COINIT_APARTMENTTHREADED);
			_GUID clsid = _GUID.From(CLSID_CEnroll);
			_GUID iid = _GUID.From(IID_IUnknown);
			void* unknown = null;
			int hr = Module.CoCreateInstance(&clsid, null, CLSCTX_INPROC_SERVER, &iid, &unknown);
			if (hr != 0)
				ThrowException("Unable to create the certificate enrollment control. Error Code : ", hr);
			object enroll = Marshal.GetObjectForIUnknown((IntPtr) unknown);
			Marshal.Release((IntPtr) unknown);
			Set(enroll, "ProviderType", PROV_RSA_FULL);
			Set(enroll, "KeySpec", AT_KEYEXCHANGE);
			Set(enroll, "GenKeyFlags", (KEY_LENGTH << 16) | CRYPT_EXPORTABLE);
			Set(enroll, "ProviderFlags", CRYPT_MACHINE_KEYSET);
			Set(enroll, "RequestStoreFlags", (int) CERT_SYSTEM_STORE_LOCAL_MACHINE);
			Set(enroll, "MyStoreFlags", (int) CERT_SYSTEM_STORE_LOCAL_MACHINE);
			return enroll;
		}

		private static void Set(object com, string property, object value)
		{
			com.GetType().InvokeMember(property, BindingFlags.SetProperty, null, com, new object[] { value });
		}

		private static object Call(object com, string method, params object[] args)
		{
			return com.GetType().InvokeMember(method, BindingFlags.InvokeMethod, null, com, args);
		}

		/// <summary>A PKCS#10 request (base64, without its armour) for the distinguished name, its key made in the machine's store.</summary>
		public string GenerateRequest(string DistinguishedName)
		{
			return (string) Call(CreateEnroll(), "createPKCS10", DistinguishedName, UsageServerAuthentication);
		}

		/// <summary>Installs the issued certificate (PKCS#7 or the certificate) with the key of its request.</summary>
		public void AcceptCertificate(string CertContents)
		{
			Call(CreateEnroll(), "acceptPKCS7", CertContents);
		}

		// ---- the machine's personal store ----

		private void* OpenStore()
		{
			IntPtr name = Marshal.StringToHGlobalAnsi("MY");
			try
			{
				void* store = Module.CertOpenStore((sbyte*) CERT_STORE_PROV_SYSTEM_A, 0, 0, CERT_SYSTEM_STORE_LOCAL_MACHINE, (void*) name);
				if (store == null)
					ThrowException("Unable to open the certificate store. Error Code : ", (int) Module.GetLastError());
				return store;
			}
			finally
			{
				Marshal.FreeHGlobal(name);
			}
		}

		private static byte[] Property(_CERT_CONTEXT* cert, uint id)
		{
			uint size = 0;
			if (Module.CertGetCertificateContextProperty(cert, id, null, &size) == 0)
				return null;
			byte[] data = new byte[size];
			fixed (byte* p = data)
			{
				if (Module.CertGetCertificateContextProperty(cert, id, p, &size) == 0)
					return null;
			}
			return data;
		}

		private static string Name(_CERT_CONTEXT* cert, uint flags)
		{
			ushort* name = stackalloc ushort[256];
			uint length = Module.CertGetNameStringW(cert, CERT_NAME_SIMPLE_DISPLAY_TYPE, flags, null, name, 256);
			return length <= 1 ? "" : new string((char*) name, 0, (int) length - 1);
		}

		private static string Date(_FILETIME time)
		{
			_SYSTEMTIME parts;
			Module.FileTimeToSystemTime(&time, &parts);
			return new DateTime(parts.wYear, parts.wMonth, parts.wDay, parts.wHour, parts.wMinute, parts.wSecond).ToString();
		}

		private static string FriendlyName(_CERT_CONTEXT* cert)
		{
			byte[] name = Property(cert, CERT_FRIENDLY_NAME_PROP_ID);
			return name == null ? "" : Encoding.Unicode.GetString(name).TrimEnd('\0');
		}

		private static bool Same(byte[] a, byte[] b)
		{
			if (a == null || b == null || a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] != b[i])
					return false;
			}
			return true;
		}

		private static string Hex(byte[] data)
		{
			StringBuilder text = new StringBuilder();
			foreach (byte b in data)
				text.Append(b.ToString("X2"));
			return text.ToString();
		}

		/// <summary>A certificate as the pages show it: CommonName, Issuer, ValidFrom, ValidTill, KeyId.</summary>
		private static Hashtable Info(_CERT_CONTEXT* cert)
		{
			Hashtable info = new Hashtable();
			info["CommonName"] = Name(cert, 0);
			info["Issuer"] = Name(cert, CERT_NAME_ISSUER_FLAG);
			info["ValidFrom"] = Date(cert->pCertInfo->NotBefore);
			info["ValidTill"] = Date(cert->pCertInfo->NotAfter);
			info["KeyId"] = Property(cert, CERT_KEY_IDENTIFIER_PROP_ID);
			return info;
		}

		/// <summary>The store's certificates that have the property with that value (any, for null), by hex key id.</summary>
		private Hashtable Find(uint id, byte[] value)
		{
			Hashtable found = new Hashtable();
			void* store = OpenStore();
			try
			{
				for (_CERT_CONTEXT* cert = Module.CertEnumCertificatesInStore(store, null); cert != null; cert = Module.CertEnumCertificatesInStore(store, cert))
				{
					byte[] keyId = Property(cert, CERT_KEY_IDENTIFIER_PROP_ID);
					if (keyId != null && (value == null || Same(Property(cert, id), value)))
					{
						Hashtable info = Info(cert);
						info["Hash"] = Property(cert, CERT_SHA1_HASH_PROP_ID);
						info["FriendlyName"] = FriendlyName(cert);
						found[Hex(keyId)] = info;
					}
				}
			}
			finally
			{
				Module.CertCloseStore(store, 0);
			}
			return found;
		}

		/// <summary>The one certificate with the key id, or an error.</summary>
		private Hashtable FindKey(byte[] KeyId)
		{
			foreach (Hashtable info in Find(CERT_KEY_IDENTIFIER_PROP_ID, KeyId).Values)
				return info;
			ThrowException("No certificate of the store has this key id");
			return null;
		}

		/// <summary>Deletes the store's certificates whose property has that value; false when there is none.</summary>
		private bool Delete(uint id, byte[] value)
		{
			void* store = OpenStore();
			try
			{
				for (_CERT_CONTEXT* cert = Module.CertEnumCertificatesInStore(store, null); cert != null; cert = Module.CertEnumCertificatesInStore(store, cert))
				{
					if (Same(Property(cert, id), value))
					{
						if (Module.CertDeleteCertificateFromStore(cert) == 0)
							ThrowException("Unable to delete the certificate. Error Code : ", (int) Module.GetLastError());
						return true;
					}
				}
				return false;
			}
			finally
			{
				Module.CertCloseStore(store, 0);
			}
		}

		/// <summary>Every certificate of the machine's personal store, by hex key id.</summary>
		public Hashtable EnumCerts()
		{
			return Find(0, null);
		}

		/// <summary>The certificates registered to the organization, by hex key id.</summary>
		public Hashtable EnumCerts(string Organization)
		{
			Hashtable all = EnumCerts();
			Hashtable mine = new Hashtable();
			RegistryKey org = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\SSL\\" + Organization);
			if (org == null)
				return mine;
			try
			{
				foreach (string name in org.GetValueNames())
				{
					string key = Hex((byte[]) org.GetValue(name));
					if (all.ContainsKey(key))
						mine[key] = all[key];
				}
			}
			finally
			{
				org.Close();
			}
			return mine;
		}

		/// <summary>Registers the installed certificate of the file (PEM or DER) to the organization: value named by the file, its key id.</summary>
		public void OrgRegisterCert(string Organization, string CertFilePath)
		{
			byte[] hash = new X509Certificate(CertFilePath).GetCertHash();
			Hashtable info = null;
			foreach (Hashtable found in Find(CERT_SHA1_HASH_PROP_ID, hash).Values)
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
			if (!Delete(CERT_KEY_IDENTIFIER_PROP_ID, KeyId))
				ThrowException("No certificate of the store has this key id");
		}

		/// <summary>Deletes the default certificate that DefaultCertificateImporter installed for the site.</summary>
		public void DeleteDefaultCertificate(string siteName)
		{
			Delete(CERT_FRIENDLY_NAME_PROP_ID, Encoding.Unicode.GetBytes(DefaultCertificateName + siteName + "_\0"));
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
			foreach (Hashtable info in Find(CERT_SHA1_HASH_PROP_ID, (byte[]) hash).Values)
				return info;
			return new Hashtable();
		}

		/// <summary>Binds the certificate with the key id to the site (its hash and store in the metabase).</summary>
		public void AssignCertToSite(int SiteId, byte[] KeyId)
		{
			Hashtable info = FindKey(KeyId);
			DirectoryEntry site = Site(SiteId);
			site.Properties["SSLCertHash"].Value = info["Hash"];
			site.Properties["SSLStoreName"].Value = "MY";
			site.CommitChanges();
			site.Close();
		}

		/// <summary>Binds the site's default certificate (named for its id by DefaultCertificateImporter) to it.</summary>
		public void AssignDefaultCertificate(int SiteId)
		{
			byte[] name = Encoding.Unicode.GetBytes(DefaultCertificateName + SiteId + "_\0");
			foreach (Hashtable info in Find(CERT_FRIENDLY_NAME_PROP_ID, name).Values)
			{
				AssignCertToSite(SiteId, (byte[]) info["KeyId"]);
				return;
			}
			ThrowException("The site " + SiteId + " has no default certificate");
		}

		/// <summary>Takes the certificate off the site.</summary>
		public void RemoveCertFromSite(int SiteId)
		{
			DirectoryEntry site = Site(SiteId);
			site.Properties["SSLCertHash"].Clear();
			site.Properties["SSLStoreName"].Clear();
			site.CommitChanges();
			site.Close();
		}
	}
}
