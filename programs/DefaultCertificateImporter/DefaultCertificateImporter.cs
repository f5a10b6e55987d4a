// The missing start DefaultCertificateImporter.exe, which SSLManager.AssignOpenSSLDefaultCertificate runs
// as "DefaultCertificateImporter.exe <pfx file> <password>" after openssl has made the site's default
// certificate: it imports the PFX, with its key and the friendly name openssl gave it, into the
// machine's personal store, where CertManager.AssignDefaultCertificate looks for it. The PFX is read with
// BouncyCastle (openssl 3 encrypts it with PBES2, which Mono's PKCS #12 reader refuses), and the certificate
// is added through the framework's X509Store with what Mono's store does not keep itself, its key and friendly
// name (stubs/XENROLLLib/CertificateStore.cs).
using System;
using System.IO;
using Minonex.Stubs;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;

namespace DefaultCertificateImporter
{
	/// <summary>Imports a PFX file into the local machine's personal ("MY") store.</summary>
	class Importer
	{
		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: DefaultCertificateImporter <pfx file> <password>");
				return 1;
			}
			Pkcs12Store pfx = new Pkcs12StoreBuilder().Build();
			using (FileStream file = File.OpenRead(args[0]))
				pfx.Load(file, args[1].ToCharArray());
			foreach (string alias in pfx.Aliases)
			{
				if (pfx.IsKeyEntry(alias))
				{
					Console.WriteLine(CertificateStore.Add(pfx.GetCertificate(alias).Certificate.GetEncoded(),
						(RsaPrivateCrtKeyParameters) pfx.GetKey(alias).Key, true, alias).Thumbprint);
					return 0;
				}
			}
			Console.Error.WriteLine("The file holds no certificate with its key");
			return 1;
		}
	}
}
