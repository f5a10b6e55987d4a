// Stand-in for what the framework's X509Store.Add keeps on Windows and Mono's drops: Mono's store keeps the
// certificate only (its Add takes the certificate's raw data), and no friendly name. So the certificate's private key
// goes where Mono's store reads a certificate's key (the key container named by the hex of its TBSCertificate's hash
// under its signature's digest, in the machine's key set for the machine's store), and its friendly name where Windows
// keeps the machine store's certificate properties (HKLM\SOFTWARE\Microsoft\SystemCertificates\MY\Certificates\<hash>),
// where CertManager reads it. Compiled into the enrollment control's stand-in and DefaultCertificateImporter.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Operators.Utilities;
using Org.BouncyCastle.Security;

namespace Minonex.Stubs
{
	internal sealed class CertificateStore
	{
		private CertificateStore()
		{
		}

		/// <summary>Adds the certificate (DER) with its private key, and its friendly name when given, to the personal store.</summary>
		public static X509Certificate2 Add(byte[] der, RsaPrivateCrtKeyParameters key, bool machine, string friendlyName)
		{
			X509Certificate2 certificate = new X509Certificate2(der);
			X509Store store = new X509Store(StoreName.My, machine ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadWrite);
			try
			{
				store.Add(certificate);
			}
			finally
			{
				store.Close();
			}
			Org.BouncyCastle.X509.X509Certificate parsed = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(der);
			byte[] hash = DigestUtilities.CalculateDigest(
				DefaultDigestAlgorithmFinder.Instance.Find(parsed.CertificateStructure.SignatureAlgorithm).Algorithm, parsed.GetTbsCertificate());
			CspParameters container = new CspParameters();
			container.KeyContainerName = BitConverter.ToString(hash).Replace("-", "");
			if (machine)
				container.Flags = CspProviderFlags.UseMachineKeyStore;
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(container);
			rsa.ImportParameters(DotNetUtilities.ToRSAParameters(key));
			rsa.PersistKeyInCsp = true;
			if (friendlyName != null && machine)
			{
				RegistryKey properties = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\SystemCertificates\\MY\\Certificates\\" + certificate.Thumbprint);
				properties.SetValue("FriendlyName", friendlyName);
				properties.Close();
			}
			return certificate;
		}
	}
}
