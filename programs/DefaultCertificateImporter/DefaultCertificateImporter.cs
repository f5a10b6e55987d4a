// The missing start DefaultCertificateImporter.exe, which SSLManager.AssignOpenSSLDefaultCertificate runs
// as "DefaultCertificateImporter.exe <pfx file> <password>" after openssl has made the site's default
// certificate: it imports the PFX, with its key and the friendly name openssl gave it, into the
// machine's personal store, where CertManager.AssignDefaultCertificate looks for it.
using System;
using System.Security.Cryptography.X509Certificates;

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
			X509Certificate2 certificate = new X509Certificate2(args[0], args[1],
				X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
			X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadWrite);
			store.Add(certificate);
			store.Close();
			Console.WriteLine(certificate.Thumbprint);
			return 0;
		}
	}
}
