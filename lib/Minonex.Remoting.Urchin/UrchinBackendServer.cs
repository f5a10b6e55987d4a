using System;
using System.Text;
using Microsoft.Win32;
using Minonex.Services.Urchin;

namespace Minonex.Remoting.Urchin
{
	/// <summary>
	/// The Urchin server of a machine that holds sites' web logs: keeps each site's Urchin profile
	/// (named as the site), its log sources (the site's IIS logs, a source named as the site; each
	/// subdomain's under the site's home directory, a source and a profile of its own named by its
	/// IIS index) and its user, through Urchin's command-line configuration tool uconf-driver
	/// (util\uconf-driver.exe under the Urchin install path the registry names) run by ExecuteCommand.
	/// </summary>
	public class UrchinBackendServer : MarshalByRefObject, UrchinRemotingInterface
	{
		/// <summary>Urchin's registry key (HKLM), whose UrchinPath value names its install folder.</summary>
		public const string UrchinKey = @"Software\Urchin\Urchin4";

		/// <summary>Urchin's install folder, or "" when Urchin is not installed.</summary>
		public static string UrchinPath
		{
			get
			{
				// Opened read-only; a missing key means Urchin is not installed.
				RegistryKey key = Registry.LocalMachine.OpenSubKey(UrchinKey);
				if (key == null)
					return "";
				try
				{
					object path = key.GetValue("UrchinPath");
					return path == null ? "" : path.ToString();
				}
				finally
				{
					key.Close();
				}
			}
		}

		/// <summary>The configuration tool the server runs.</summary>
		public static string DriverPath
		{
			get { return UrchinPath + @"\util\uconf-driver.exe"; }
		}

		/// <summary>The log source (and subdomain profile suffix) of an IIS web site: W3SVC and its index.</summary>
		public static string LogSourceName(int sdIndex)
		{
			// LogSourceName(3) is "W3SVC3"; SubDomainProfile("shop", 3) is "shop-W3SVC3";
			// SubDomainLogDir(@"D:\h", 3) is D:\h\LogFiles\W3SVC3.
			return "W3SVC" + sdIndex;
		}

		/// <summary>A subdomain's own profile: the site's name and the subdomain's log source.</summary>
		public static string SubDomainProfile(string siteName, int sdIndex)
		{
			return siteName + "-" + LogSourceName(sdIndex);
		}

		/// <summary>The IIS log folder of a subdomain: under LogFiles in the site's home directory.</summary>
		public static string SubDomainLogDir(string homeDir, int sdIndex)
		{
			return homeDir + @"\LogFiles\" + LogSourceName(sdIndex);
		}

		/// <summary>
		/// Urchin's name of an IIS log type (w3c, iis, ncsa) and the prefix of IIS's log file names
		/// of that type; ArgumentException for a type Urchin does not read.
		/// </summary>
		public static string LogFormat(string logType, out string prefix)
		{
			// Exact, case-sensitive match on IIS's display name of the log type.
			switch (logType)
			{
				case "W3C Extended Log File Format":
					prefix = "ex";
					return "w3c";
				case "Microsoft IIS Log File Format":
					prefix = "in";
					return "iis";
				case "NCSA Common Log File Format":
					prefix = "nc";
					return "ncsa";
			}
			throw new ArgumentException("Urchin cannot read logs of the type " + logType);
		}

		/// <summary>The files of a log folder that Urchin reads for the log type, e.g. dir\ex*.log.</summary>
		public static string LogFiles(string logDir, string logType)
		{
			string prefix;
			LogFormat(logType, out prefix);
			// For the W3C type and folder D:\logs this gives D:\logs\ex*.log.
			return logDir + @"\" + prefix + "*.log";
		}

		/// <summary>
		/// uconf-driver's arguments for an action on a record of a table: action=, table=, name= and
		/// the parameters given as name, value pairs (values quoted).
		/// </summary>
		public static string Arguments(string action, string table, string name, params string[] parameters)
		{
			StringBuilder args = new StringBuilder();
			args.Append("action=").Append(action).Append(" table=").Append(table);
			args.Append(" name=").Append(Quote(name));
			// Names go out bare and values quoted. A trailing name without a value is left out.
			for (int i = 0; i + 1 < parameters.Length; i += 2)
				args.Append(' ').Append(parameters[i]).Append('=').Append(Quote(parameters[i + 1]));
			return args.ToString();
		}

		/// <summary>A value in double quotes, its quotes and the backslashes before them escaped.</summary>
		private static string Quote(string value)
		{
			StringBuilder quoted = new StringBuilder("\"");
			int slashes = 0;
			// Under Windows command-line parsing, backslashes are literal unless they precede a
			// quote. Before an embedded quote each is doubled and one more escapes the quote: a\"b
			// gives "a\\\"b". Trailing backslashes are doubled so the closing quote stays a
			// delimiter: c:\d\ gives "c:\d\\". Null quotes as "".
			foreach (char c in value ?? "")
			{
				if (c == '\\')
				{
					slashes++;
					continue;
				}
				quoted.Append('\\', c == '"' ? slashes * 2 + 1 : slashes);
				quoted.Append(c);
				slashes = 0;
			}
			quoted.Append('\\', slashes * 2).Append('"');
			return quoted.ToString();
		}

		/// <summary>Runs uconf-driver; its exit code and, on failure, what it (or the platform) said.</summary>
		private static UrchinError Run(string arguments, out string stdout)
		{
			string stderr;
			int rc = ExecuteCommand.Execute(DriverPath, arguments, out stdout, out stderr);
			if (rc == 0)
				return new UrchinError(0, "");
			// The tool may report a failure on stdout only, so stdout is used when stderr is
			// empty.
			string said = stderr != null && stderr != "" ? stderr : stdout;
			return new UrchinError(rc, "uconf-driver " + arguments + ": " + said);
		}

		private static UrchinError Run(string arguments)
		{
			string stdout;
			return Run(arguments, out stdout);
		}

		/// <summary>Throws the failure of a tool run.</summary>
		private static void Check(UrchinError result)
		{
			if (result.ErrorCode != 0)
				throw new Exception(result.ErrorMessage);
		}

		private static UrchinError AddLogSource(string name, string logDir, string logType)
		{
			string prefix;
			string format = LogFormat(logType, out prefix);
			// LogFormat throws ArgumentException for an unsupported log type before the tool is
			// run at all.
			return Run(Arguments("add", "logfile", name, "cs_logpath", LogFiles(logDir, logType), "cs_logformat", format));
		}

		private static UrchinError AddProfile(string name, string siteName, string logSource, string user)
		{
			return Run(Arguments("add", "profile", name, "ct_website", "http://www." + siteName,
				"ct_reportdomains", siteName, "cr_logfile_list", logSource, "cr_user_list", user));
		}

		/// <summary>
		/// Adds a site to Urchin: its log source (the site's IIS log folder, files of the log type),
		/// its profile reading it and its user (the site's administrator) with access to the profile.
		/// </summary>
		public UrchinError AddOrganization(string siteName, string iisLogDir, string homeDir, string user, string password, string contactName, string logType)
		{
			// Each step stops the chain at its first failure without undoing earlier steps. A
			// failed profile leaves the log source behind, and a failed user leaves both.
			UrchinError result = AddLogSource(siteName, iisLogDir, logType);
			if (result.ErrorCode != 0)
				return result;
			result = AddProfile(siteName, siteName, siteName, user);
			if (result.ErrorCode != 0)
				return result;
			return Run(Arguments("add", "user", user, "cu_password", password, "cu_realname", contactName));
		}

		/// <summary>Removes a site's profile, its log source and its user from Urchin.</summary>
		public UrchinError DeleteOrganization(string siteName, string user, string homeDir)
		{
			// The profile goes before the log source it reads and the user it names; the chain
			// stops at the first failure.
			UrchinError result = Run(Arguments("delete", "profile", siteName));
			if (result.ErrorCode != 0)
				return result;
			result = Run(Arguments("delete", "logfile", siteName));
			if (result.ErrorCode != 0)
				return result;
			return Run(Arguments("delete", "user", user));
		}

		/// <summary>
		/// Adds a subdomain's logs: its log source (its IIS log folder under the site's home directory)
		/// and its own profile, open to the site's user.
		/// </summary>
		public void AddSubDomainLogs(int sdIndex, string siteName, string user, string password, string contactName, string homeDir, string logType)
		{
			string source = LogSourceName(sdIndex);
			// Check throws, so a failed log source stops the profile from being added.
			Check(AddLogSource(source, SubDomainLogDir(homeDir, sdIndex), logType));
			Check(AddProfile(SubDomainProfile(siteName, sdIndex), siteName, source, user));
		}

		/// <summary>Removes a subdomain's profile and log source.</summary>
		public void DeleteSubDomainLogs(int sdIndex, string siteName, string homeDir)
		{
			Check(Run(Arguments("delete", "profile", SubDomainProfile(siteName, sdIndex))));
			Check(Run(Arguments("delete", "logfile", LogSourceName(sdIndex))));
		}

		/// <summary>
		/// Points a log source at the files of a log folder of the log type: the site's (siteName
		/// given) or a subdomain's (siteName null, by its IIS index). With updateTask the site's
		/// profile is set to read that source again.
		/// </summary>
		public void UpdateLogFileName(int sdIndex, string siteName, string logDir, string logType, bool updateTask)
		{
			string prefix;
			// With a siteName the site's source (named as the site) is changed and sdIndex is
			// ignored.
			string source = siteName != null ? siteName : LogSourceName(sdIndex);
			Check(Run(Arguments("set_parameter", "logfile", source, "cs_logpath", LogFiles(logDir, logType),
				"cs_logformat", LogFormat(logType, out prefix))));
			// Only a site's profile is re-pointed; a subdomain's profile is never touched here.
			if (updateTask && siteName != null)
				Check(Run(Arguments("set_parameter", "profile", siteName, "cr_logfile_list", source)));
		}

		/// <summary>Adds the site's user and opens the site's profile to it again.</summary>
		public void AddUser(string siteName, string user, string password, string contactName)
		{
			Check(Run(Arguments("add", "user", user, "cu_password", password, "cu_realname", contactName)));
			Check(Run(Arguments("set_parameter", "profile", siteName, "cr_user_list", user)));
		}

		/// <summary>Removes the site's user (its profile stays, no one can open it).</summary>
		public void DeleteUser(string siteName, string user)
		{
			Check(Run(Arguments("delete", "user", user)));
		}

		/// <summary>Sets the password of an Urchin user.</summary>
		public void SetPassword(string siteName, string user, string password)
		{
			Check(Run(Arguments("set_parameter", "user", user, "cu_password", password)));
		}

		/// <summary>The port of Urchin's report web server, from its settings.</summary>
		public int GetUrchinPort()
		{
			string stdout;
			Check(Run("action=get_parameter table=settings name=\"urchin\" parameter=cs_webport", out stdout));
			// Trim drops the tool's line break. Output that is not a number throws
			// FormatException.
			return Int32.Parse(stdout.Trim());
		}
	}
}
