// Stand-in for regsvr32.exe, Windows' tool that registers a COM server DLL (a Windows program), run by the w3svc
// server (066 w3svcBackendServer RegisterComponent, UnRegisterComponent) as regsvr32.exe -s [-u] <path> for the ISP's
// standard ASP components. It keeps the registered components in the stand-ins' store (components.xml, a
// <component path="..." /> each): -u removes one. It refuses, with regsvr32's exit codes, what regsvr32 refuses: no
// file named (1), a file that cannot be loaded as a DLL (3: missing, or without the executable's "MZ" signature).
// -s (silent) is taken as given: its messages go to the error output, not to a window. The path is a Windows path:
// the file of that name, or else the one its backslashes name as folders.
using System;
using System.IO;
using System.Xml;

namespace Minonex.Stubs
{
	/// <summary>regsvr32's registration and removal of a DLL.</summary>
	public class Regsvr32
	{
		public static int Main(string[] args)
		{
			bool unregister = false;
			string path = null;
			foreach (string arg in args)
			{
				string option = arg.ToLower();
				if (option == "-s" || option == "/s")
					continue;
				if (option == "-u" || option == "/u")
					unregister = true;
				else if (path == null && !arg.StartsWith("-") && !arg.StartsWith("/s") && arg != "")
					path = arg;
				else
				{
					Console.Error.WriteLine("regsvr32: unrecognized flag " + arg);
					return 1;
				}
			}
			if (path == null)
			{
				Console.Error.WriteLine("regsvr32: no DLL name specified");
				return 1;
			}
			string file = File.Exists(path) ? path : path.Replace('\\', '/');
			if (!File.Exists(file) || !IsExecutable(file))
			{
				Console.Error.WriteLine("regsvr32: LoadLibrary(\"" + path + "\") failed: the module could not be loaded");
				return 3;
			}
			string full = Path.GetFullPath(file);
			HostStore.Update("components", "components", delegate(XmlDocument doc)
			{
				XmlElement found = null;
				foreach (XmlElement component in doc.DocumentElement.SelectNodes("component"))
				{
					if (component.GetAttribute("path") == full)
						found = component;
				}
				if (unregister && found != null)
					doc.DocumentElement.RemoveChild(found);
				else if (!unregister && found == null)
				{
					XmlElement component = doc.CreateElement("component");
					component.SetAttribute("path", full);
					doc.DocumentElement.AppendChild(component);
				}
			});
			Console.Error.WriteLine((unregister ? "DllUnregisterServer" : "DllRegisterServer") + " in " + path + " succeeded.");
			return 0;
		}

		/// <summary>Whether the file starts with the "MZ" signature of a Windows executable.</summary>
		private static bool IsExecutable(string file)
		{
			using (FileStream stream = File.OpenRead(file))
			{
				return stream.ReadByte() == 'M' && stream.ReadByte() == 'Z';
			}
		}
	}
}
