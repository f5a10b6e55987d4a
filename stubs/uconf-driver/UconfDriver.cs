// Stand-in for uconf-driver.exe, Urchin 4's command-line configuration tool (a Windows program, not in the tree), run
// by the Urchin server (lib/Minonex.Remoting.Urchin/UrchinBackendServer.cs) as <UrchinPath>\util\uconf-driver.exe
// action=add|delete|set_parameter|get_parameter table=<table> name="<record>" <parameter>="<value>" ... It keeps
// Urchin's configuration tables that the server uses (logfile: log sources, profile, user, settings) in the
// stand-ins' store (urchin.xml), one element per record, its parameters as attributes. An install holds the
// settings record "urchin" with the report server's port (cs_webport) 9999, Urchin's default. It refuses what Urchin
// refuses (a record added twice, a record or parameter that is not there, an unknown table or action) with a
// message on its error output and exit code 1; get_parameter writes the value on its output.
using System;
using System.Collections;
using System.Xml;

namespace Minonex.Stubs
{
	/// <summary>The uconf-driver actions on Urchin's tables.</summary>
	public class UconfDriver
	{
		private static readonly string[] Tables = new string[] { "logfile", "profile", "user", "settings" };

		private Hashtable m_Args = new Hashtable();
		private ArrayList m_Parameters = new ArrayList();
		private string m_Said = "";

		public static int Main(string[] args)
		{
			UconfDriver tool = new UconfDriver();
			foreach (string arg in args)
			{
				int eq = arg.IndexOf('=');
				if (eq <= 0)
				{
					Console.Error.WriteLine("uconf-driver: the argument " + arg + " is not name=value");
					return 1;
				}
				string name = arg.Substring(0, eq);
				if (name == "action" || name == "table" || name == "name" || name == "parameter")
					tool.m_Args[name] = arg.Substring(eq + 1);
				else
					tool.m_Parameters.Add(new DictionaryEntry(name, arg.Substring(eq + 1)));
			}
			try
			{
				HostStore.Update("urchin", "urchin", new StoreChange(tool.Run));
			}
			catch (UconfException e)
			{
				Console.Error.WriteLine("uconf-driver: " + e.Message);
				return 1;
			}
			Console.Write(tool.m_Said);
			return 0;
		}

		private string Arg(string name)
		{
			string value = (string) m_Args[name];
			if (value == null || value == "")
				throw new UconfException(name + "= is required");
			return value;
		}

		private void Run(XmlDocument doc)
		{
			// the install's settings
			if (doc.DocumentElement.SelectSingleNode("settings[@name='urchin']") == null)
			{
				XmlElement settings = doc.CreateElement("settings");
				settings.SetAttribute("name", "urchin");
				settings.SetAttribute("cs_webport", "9999");
				doc.DocumentElement.AppendChild(settings);
			}
			string action = Arg("action");
			string table = Arg("table");
			if (Array.IndexOf(Tables, table) < 0)
				throw new UconfException("unknown table " + table);
			string name = Arg("name");
			XmlElement record = null;
			foreach (XmlElement e in doc.DocumentElement.SelectNodes(table))
			{
				if (e.GetAttribute("name") == name)
					record = e;
			}
			switch (action)
			{
				case "add":
					if (record != null)
						throw new UconfException("the " + table + " record " + name + " exists already");
					record = doc.CreateElement(table);
					record.SetAttribute("name", name);
					doc.DocumentElement.AppendChild(record);
					Set(record);
					m_Said = "added " + table + " " + name + Environment.NewLine;
					break;
				case "delete":
					Existing(record, table, name);
					doc.DocumentElement.RemoveChild(record);
					m_Said = "deleted " + table + " " + name + Environment.NewLine;
					break;
				case "set_parameter":
					Existing(record, table, name);
					Set(record);
					m_Said = "set " + table + " " + name + Environment.NewLine;
					break;
				case "get_parameter":
					Existing(record, table, name);
					string parameter = Arg("parameter");
					if (!record.HasAttribute(parameter) || parameter == "name")
						throw new UconfException("the " + table + " record " + name + " has no parameter " + parameter);
					m_Said = record.GetAttribute(parameter) + Environment.NewLine;
					break;
				default:
					throw new UconfException("unknown action " + action);
			}
		}

		private static void Existing(XmlElement record, string table, string name)
		{
			if (record == null)
				throw new UconfException("no " + table + " record " + name);
		}

		/// <summary>Sets the parameters given (name=value) on the record; a parameter name must be an XML name.</summary>
		private void Set(XmlElement record)
		{
			foreach (DictionaryEntry parameter in m_Parameters)
			{
				string name = (string) parameter.Key;
				try
				{
					XmlConvert.VerifyNCName(name);
				}
				catch (XmlException)
				{
					throw new UconfException("unknown parameter " + name);
				}
				record.SetAttribute(name, (string) parameter.Value);
			}
		}
	}

	/// <summary>A refusal of Urchin's tool.</summary>
	public class UconfException : Exception
	{
		public UconfException(string message) : base(message)
		{
		}
	}
}
