// Shared by the stand-ins in stubs/ for Windows-only hosts (compiled into each of them): the one store folder
// where they keep their state in files, so that the engine stand-in, the remoting host and the web hosts see
// the same metabase, accounts, quotas and so on. The folder is the setting MINONEX_HOST_STORE; by default
// run/hosts in the checkout that holds the program (the folder above it with Minonex.csproj). Each file is an
// XML document, read and changed under a lock on the file (fcntl through FileStream.Lock), as the processes
// change it one call at a time.
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace Minonex.Stubs
{
	internal delegate void StoreChange(XmlDocument doc);

	internal sealed class HostStore
	{
		private HostStore()
		{
		}

		/// <summary>The store folder (created when first asked for).</summary>
		public static string Dir
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("MINONEX_HOST_STORE");
				if (dir == null || dir == "")
				{
					DirectoryInfo up = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
					while (up != null && !File.Exists(Path.Combine(up.FullName, "Minonex.csproj")))
						up = up.Parent;
					dir = Path.Combine(Path.Combine(up != null ? up.FullName : Directory.GetCurrentDirectory(), "run"), "hosts");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>The store's document of that name, or a new one holding only the root element when absent.</summary>
		public static XmlDocument Read(string name, string root)
		{
			XmlDocument doc = null;
			Update(name, root, delegate(XmlDocument d) { doc = d; }, false);
			return doc;
		}

		/// <summary>Reads the document under the lock, lets the change work on it, and writes it back.</summary>
		public static void Update(string name, string root, StoreChange change)
		{
			Update(name, root, change, true);
		}

		private static void Update(string name, string root, StoreChange change, bool write)
		{
			string path = Path.Combine(Dir, name + ".xml");
			using (FileStream lockFile = new FileStream(path + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				for (int i = 0; ; i++)
				{
					try
					{
						lockFile.Lock(0, 1);
						break;
					}
					catch (IOException)
					{
						if (i > 2000)
							throw;
						Thread.Sleep(5);
					}
				}
				try
				{
					XmlDocument doc = new XmlDocument();
					if (File.Exists(path))
						doc.Load(path);
					else
						doc.AppendChild(doc.CreateElement(root));
					change(doc);
					if (write)
					{
						doc.Save(path + ".new");
						if (File.Exists(path))
							File.Delete(path);
						File.Move(path + ".new", path);
					}
				}
				finally
				{
					lockFile.Unlock(0, 1);
				}
			}
		}
	}
}
