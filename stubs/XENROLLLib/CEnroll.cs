// Stand-in for Windows' certificate enrollment control, CEnroll (xenroll.dll, a COM class; on Windows its interop
// assembly XENROLLLib is made by tlbimp), which CertManager creates to request and install a web site's certificate.
// Only what CertManager sets and calls: ProviderType, KeySpec, ProviderFlags and RequestStoreFlags (kept as set),
// GenKeyFlags (the key's length in its upper 16 bits), MyStoreFlags (CERT_SYSTEM_STORE_LOCAL_MACHINE: the machine's
// personal store, else the user's), createPKCS10 and acceptPKCS7.
// createPKCS10 makes an RSA key and a PKCS #10 request, signed with it (SHA-1 with RSA, as the control signs), for the
// distinguished name in CertStrToName's form (C="US";S="WA";CN="www.example.test") with the usages (object
// identifiers, comma-separated) as its extended key usage, and gives it in base64 as the control does; the request
// waits with its key in the stand-ins' store (enroll.xml; Windows keeps it in the machine's REQUEST store).
// acceptPKCS7 takes the issued certificate, a PKCS #7 or the certificate itself (DER in base64, with or without its
// armour), finds the waiting request of its public key and installs the certificate in the personal store ("MY")
// through the framework's X509Store, with the request's key (CertificateStore.cs).
// It refuses what the control refuses: a name with an unknown key (CRYPT_E_INVALID_X500_STRING), text that is no
// certificate (CRYPT_E_ASN1_BADTAG), a certificate with no waiting request (CRYPT_E_NOT_FOUND).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Minonex.Stubs;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace XENROLLLib
{
	/// <summary>The certificate enrollment control: a request with a new key, and the issued certificate installed with it.</summary>
	public class CEnroll
	{
		private const int CERT_SYSTEM_STORE_LOCATION_MASK = 0x00FF0000;
		private const int CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x00020000;
		private const int CRYPT_E_NOT_FOUND = unchecked((int) 0x80092004);
		private const int CRYPT_E_INVALID_X500_STRING = unchecked((int) 0x80092023);
		private const int CRYPT_E_ASN1_BADTAG = unchecked((int) 0x8009310B);

		private int m_ProviderType = 1;
		private int m_KeySpec = 1;
		private int m_GenKeyFlags;
		private int m_ProviderFlags;
		private int m_RequestStoreFlags;
		private int m_MyStoreFlags;

		public int ProviderType
		{
			get { return m_ProviderType; }
			set { m_ProviderType = value; }
		}

		public int KeySpec
		{
			get { return m_KeySpec; }
			set { m_KeySpec = value; }
		}

		/// <summary>The key's length in the upper 16 bits (0: the provider's default, 1024), flags in the lower.</summary>
		public int GenKeyFlags
		{
			get { return m_GenKeyFlags; }
			set { m_GenKeyFlags = value; }
		}

		public int ProviderFlags
		{
			get { return m_ProviderFlags; }
			set { m_ProviderFlags = value; }
		}

		public int RequestStoreFlags
		{
			get { return m_RequestStoreFlags; }
			set { m_RequestStoreFlags = value; }
		}

		/// <summary>Where the issued certificate goes: the machine's personal store, else the user's.</summary>
		public int MyStoreFlags
		{
			get { return m_MyStoreFlags; }
			set { m_MyStoreFlags = value; }
		}

		private bool Machine
		{
			get { return (m_MyStoreFlags & CERT_SYSTEM_STORE_LOCATION_MASK) == CERT_SYSTEM_STORE_LOCAL_MACHINE; }
		}

		/// <summary>A PKCS #10 request (base64) for the name and usages, its new key kept with it until the certificate comes.</summary>
		public string createPKCS10(string DNName, string Usage)
		{
			X509Name subject = Name(DNName);
			int length = (int) ((uint) m_GenKeyFlags >> 16);
			RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
			generator.Init(new KeyGenerationParameters(new SecureRandom(), length == 0 ? 1024 : length));
			AsymmetricCipherKeyPair key = generator.GenerateKeyPair();

			List<DerObjectIdentifier> usages = new List<DerObjectIdentifier>();
			foreach (string oid in Usage.Split(','))
				usages.Add(new DerObjectIdentifier(oid.Trim()));
			X509ExtensionsGenerator extensions = new X509ExtensionsGenerator();
			extensions.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(usages));
			DerSet attributes = new DerSet(new AttributePkcs(PkcsObjectIdentifiers.Pkcs9AtExtensionRequest, new DerSet(extensions.Generate())));
			Pkcs10CertificationRequest request = new Pkcs10CertificationRequest("SHA1WITHRSA", subject, key.Public, attributes, key.Private);

			string modulus = ((RsaKeyParameters) key.Public).Modulus.ToString(16);
			string privateKey = Convert.ToBase64String(PrivateKeyInfoFactory.CreatePrivateKeyInfo(key.Private).GetDerEncoded());
			HostStore.Update("enroll", "requests", delegate(XmlDocument doc)
			{
				XmlElement pending = doc.CreateElement("request");
				pending.SetAttribute("subject", subject.ToString());
				pending.SetAttribute("modulus", modulus);
				pending.InnerText = privateKey;
				doc.DocumentElement.AppendChild(pending);
			});
			return Base64(request.GetEncoded());
		}

		/// <summary>Installs the issued certificate (PKCS #7 or the certificate) with the key of its waiting request.</summary>
		public void acceptPKCS7(string PKCS7)
		{
			IList<X509Certificate> certificates = Certificates(PKCS7);
			foreach (X509Certificate certificate in certificates)
			{
				RsaKeyParameters publicKey = certificate.GetPublicKey() as RsaKeyParameters;
				if (publicKey == null)
					continue;
				string modulus = publicKey.Modulus.ToString(16);
				string privateKey = null;
				HostStore.Update("enroll", "requests", delegate(XmlDocument doc)
				{
					foreach (XmlElement pending in doc.DocumentElement.SelectNodes("request"))
					{
						if (pending.GetAttribute("modulus") == modulus)
						{
							privateKey = pending.InnerText;
							pending.ParentNode.RemoveChild(pending);
							break;
						}
					}
				});
				if (privateKey != null)
				{
					CertificateStore.Add(certificate.GetEncoded(), (RsaPrivateCrtKeyParameters) PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey)), Machine, null);
					return;
				}
			}
			throw new COMException("Cannot find object or property.", CRYPT_E_NOT_FOUND);
		}

		/// <summary>The certificates of the text: a PKCS #7 or one certificate, DER in base64 (armoured or not).</summary>
		private static IList<X509Certificate> Certificates(string text)
		{
			StringBuilder base64 = new StringBuilder();
			foreach (string line in (text == null ? "" : text).Split('\n'))
			{
				if (!line.Trim().StartsWith("-----"))
					base64.Append(line.Trim());
			}
			IList<X509Certificate> certificates = null;
			try
			{
				certificates = new X509CertificateParser().ReadCertificates(Convert.FromBase64String(base64.ToString()));
			}
			catch (Exception)
			{
			}
			if (certificates == null || certificates.Count == 0)
				throw new COMException("ASN1 bad tag value met.", CRYPT_E_ASN1_BADTAG);
			return certificates;
		}

		/// <summary>The X.500 name of CertStrToName's string: key=value pairs, values quoted or not, separated by ';' or ','.</summary>
		private static X509Name Name(string text)
		{
			List<DerObjectIdentifier> keys = new List<DerObjectIdentifier>();
			List<string> values = new List<string>();
			int at = 0;
			while (at < text.Length)
			{
				int equals = text.IndexOf('=', at);
				if (equals < 0)
					throw new COMException("The string contains an invalid X500 name attribute key, oid, value or delimiter.", CRYPT_E_INVALID_X500_STRING);
				keys.Add(Key(text.Substring(at, equals - at).Trim()));
				StringBuilder value = new StringBuilder();
				at = equals + 1;
				while (at < text.Length && text[at] == ' ')
					at++;
				if (at < text.Length && text[at] == '"')
				{
					for (at++; at < text.Length; at++)
					{
						if (text[at] == '"' && (at + 1 >= text.Length || text[at + 1] != '"'))
							break;
						if (text[at] == '"')
							at++;
						value.Append(text[at]);
					}
					at = text.IndexOfAny(new char[] { ';', ',' }, at);
				}
				else
				{
					int end = text.IndexOfAny(new char[] { ';', ',' }, at);
					value.Append(text.Substring(at, (end < 0 ? text.Length : end) - at).Trim());
					at = end;
				}
				values.Add(value.ToString());
				if (at < 0)
					break;
				at++;
			}
			try
			{
				return new X509Name(keys, values);
			}
			catch (ArgumentException)
			{
				// a value its attribute cannot hold (a country code not of two letters)
				throw new COMException("The string contains an invalid X500 name attribute key, oid, value or delimiter.", CRYPT_E_INVALID_X500_STRING);
			}
		}

		private static DerObjectIdentifier Key(string key)
		{
			switch (key.ToUpper())
			{
				case "CN":
					return X509Name.CN;
				case "C":
					return X509Name.C;
				case "L":
					return X509Name.L;
				case "S":
				case "ST":
					return X509Name.ST;
				case "O":
					return X509Name.O;
				case "OU":
					return X509Name.OU;
				case "E":
				case "EMAIL":
					return X509Name.EmailAddress;
			}
			throw new COMException("The string contains an invalid X500 name attribute key, oid, value or delimiter.", CRYPT_E_INVALID_X500_STRING);
		}

		/// <summary>Base64 in lines of 64 characters, each ended by CRLF, as the control gives a request.</summary>
		private static string Base64(byte[] data)
		{
			string text = Convert.ToBase64String(data);
			StringBuilder lines = new StringBuilder();
			for (int i = 0; i < text.Length; i += 64)
				lines.Append(text.Substring(i, Math.Min(64, text.Length - i))).Append("\r\n");
			return lines.ToString();
		}
	}
}
