using System;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;

using Minonex.WVH;
using LanmeFen.Backend;
namespace Minonex.Services.MySQL.backend
{
	/// <summary>
	/// Static helpers only; the private constructor prevents instances.
	/// </summary>
	public class MySQLBackendLib
	{
		private MySQLBackendLib()
		{
		}

		private const string MYSQLROOTUSER = "minonex";

		/// <summary>
		/// The static initializer calls BuildCredential, so MYSQL_PWD is set as soon as the type is
		/// first used.
		/// </summary>
		private static string credential = BuildCredential();
		private static string mysql;
		private static string mysqlDataDir;
		
		/// <summary>
		/// The registry path is read once per process and cached, e.g. "C:\mysql" gives
		/// "C:\mysql\bin\mysql".
		/// </summary>
		private static string MySQL
		{
			get
			{
				// Fix for TeamShare #177900. When powertools are upgraded
				// they need to know the correct installation path which may
				// have been customized by the user.
				if (mysql == null) {
					mysql = GetInstallationPath();
					mysql = Path.Combine(mysql, "bin\\mysql");
				}
				return mysql;
			}
		}
		
		public static string GetInstallationPath()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(Constants.SDPKEY + "\\serviceComponents\\mysql\\backend", false);
			string mysqlInstallPath = (string) key.GetValue("MysqlPath");
			key.Close();
			return mysqlInstallPath;
		}
		
		/// <summary>
		/// Helper function that returns the server's fqdn
		/// Temporary until we can figure out how 
		/// to persist the MysqlPath variable for each app
		/// </summary>
		public static string GetServerFQDN() 
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(Constants.SDPKEY, false);
			string serverFQDN = (string) key.GetValue("ServerFQDN");
			key.Close();
			return serverFQDN;
		}
		
		private static string Credential
		{
			get
			{
				if (credential == null)
				{
					credential = BuildCredential();
				}
				return credential;
			}
		}

		// Fix for TeamShare #177900. When powertools are upgraded
		// they need to know the correct installation path which may
		// have been customized by the user.		
		private static string MysqlDataDir
		{
			get
			{
				if (mysqlDataDir == null)
				{
					RegistryKey key = Registry.LocalMachine.OpenSubKey(Constants.SDPKEY + "\\serviceComponents\\mysql\\backend", false);
					mysqlDataDir = (string) key.GetValue("MysqlPath");
					// "data" is appended with no separator, so the registry value must end in a
					// backslash: "C:\mysql\" gives "C:\mysql\data".
					mysqlDataDir += "data";
					key.Close();
				}
				return mysqlDataDir;
			}
		}

		// Escapes a name written between backticks inside the --execute argument.
		private static string QuoteName(string name)
		{
			if (name == null)
				return null;
			// Backticks are doubled, e.g. a`b becomes a``b.
			return EscapeQuotes(name.Replace("`", "``"));
		}

		// Escapes a value written between single quotes inside the --execute argument.
		private static string QuoteValue(string value)
		{
			if (value == null)
				return null;
			// Backslashes are doubled first so the ones added for quotes are not doubled again.
			return EscapeQuotes(value.Replace("\\", "\\\\").Replace("'", "\\'"));
		}

		// Escapes double quotes (and the backslashes before them) for the command line.
		private static string EscapeQuotes(string text)
		{
			// Backslashes before a double quote are doubled and the quote is escaped, e.g. a"b
			// becomes a\"b and a\"b becomes a\\\"b.
			return Regex.Replace(text, "(\\\\*)\"", "$1$1\\\"");
		}

		// Wraps a value in double quotes as a single command line argument.
		private static string QuoteArgument(string value)
		{
			if (value == null)
				value = String.Empty;
			// Trailing backslashes are doubled so they cannot escape the closing quote, e.g. pa\
			// becomes "pa\\". Null becomes "".
			return "\"" + Regex.Replace(EscapeQuotes(value), "(\\\\+)$", "$1$1") + "\"";
		}

		public static void CreateDB(string dbname, string username, string password, string folder)
		{
			// ignore errors that occur while trying to drop the database
			try
			{
				// Dropping first makes CreateDB replace any existing database. Failures, such as
				// the database not existing, are ignored.
				Util.Run(MySQL, Credential + "--execute=\"drop database `" + QuoteName(dbname) + "`\"", 0);
			} 
			catch
			{
			}

			StrictCreateDB(dbname, username, password, folder);
		}

		// Create a mysql database
		// Args: 	dbname, username
		public static void StrictCreateDB(string dbname, string username, string password, string folder)
		{
			bool databaseCreated = false;
			bool grantCreated = false;

			try 
			{
				Util.Run(MySQL, Credential + "--execute=\"create database `" + QuoteName(dbname) + "`\"", 0);
				// Set right after creation so the catch block drops only a database this call
				// created.
				databaseCreated = true;
				string MysqlMinonexPassword = "";
				// With a null or empty password the grants carry no IDENTIFIED BY clause.
				if (password != null && password != String.Empty)
				{
					MysqlMinonexPassword = " IDENTIFIED BY '" + QuoteValue(password) + "'";
				}
				string command = Credential  + "--execute=\"GRANT ALL ON `" + QuoteName(dbname) + "`.* TO '" + QuoteValue(username) + "'@localhost " + MysqlMinonexPassword + " \"";
				Util.Run(MySQL, command, 0);

				// The same grant is repeated for the host named by GetServerFQDN.
				command = Credential  + "--execute=\"GRANT ALL ON `" + QuoteName(dbname) + "`.* TO '" + QuoteValue(username) + "'@" + GetServerFQDN() + " " + MysqlMinonexPassword + " \"";
				Util.Run(MySQL, command, 0);
				FileSystemManager.Linkd(folder, MysqlDataDir + "\\" + dbname, false);
				grantCreated = true;
			}
			catch
			{
				try
				{
					if (databaseCreated)
					{
					   Util.Run(MySQL, Credential + "--execute=\"drop database `" + QuoteName(dbname) + "`\"", 0);
					}
					if (grantCreated)
					{
						FileSystemManager.DeleteDir(folder);
					}
				}
				catch
				{
				}
				
				// The original exception is rethrown after best-effort cleanup. Cleanup errors are
				// swallowed.
				throw;
			}
		}
		
		/// <summary>
		/// Determines if password is valid for mysql user
		/// </summary>
		/// <param name="username">user whose password we want to check</param>
		/// <param name="password">password</param>
		/// <returns>TRUE if password is valid. Else FALSE</returns>
		public static bool VerifyPassword(string username, string password)
		{
			try
			{
		   	    // This runs as the given user, not the stored credential. Any failure, not only a
		   	    // bad password, yields false.
		   	    string arg = " -u" + QuoteArgument(username) + " -p" + QuoteArgument(password)  + " -e exit";
				Util.Run(MySQL, arg, 0);
				return true;
			}
			catch
			{
				return false;
			}
		}
		
		// sourceDir must be the user's ~/mysql directory
		// Temporary make public (otherwise need lot of unlinked objects).
		public static void RemoveDB(string sourceDir, string dbname, string username, bool deleteUser) 
		{
			try
			{
				// Stop failures are ignored so the database is still dropped.
				Stop(sourceDir, dbname, username);
			}
			catch
			{
			}
			if (deleteUser)
			{
				Util.Run(MySQL, Credential + "--execute=\"use mysql;Delete from user where user='" + QuoteValue(username) + "';Flush PRIVILEGES\"", 0);
			}
			// "if exists" lets the drop succeed when the database is already gone.
			Util.Run(MySQL, Credential  + "--execute=\"drop database if exists `" + QuoteName(dbname) + "`\"", 0);
		}

		// sourceDir must be the user's ~/mysql directory
		public static void Start(string sourceDir, string dbname, string username) 
		{
			FileSystemManager.Linkd(sourceDir, MysqlDataDir + "\\" + dbname, false);

			//Recreating the user at the time of restart so that we
			//do not face the 'ERROR 1045: Access denied for user'
			//error while logging through MySQL Query Analyzer. 
			string command = Credential  + "--execute=\"grant all on `" + QuoteName(dbname) + "`.* to '" + QuoteValue(username) + "'@localhost\"";
			Util.Run(MySQL, command, 0);
		}

		// sourceDir must be the user's ~/mysql directory
		public static void Stop(string sourceDir, string dbname, string username) 
		{
			// If sourceDir is missing, nothing happens, including the revoke.
			if(Directory.Exists(Minonex.Stubs.WindowsPath.Local(sourceDir))) 
			{
				FileSystemManager.Linkd(sourceDir, null, true);

				//Revoking the permission of the user at the time of 
				//stopping so that user does not get access to the 
				//database in Maintenance mode.
				string command = Credential  + "--execute=\"revoke all on `" + QuoteName(dbname) + "`.* from '" + QuoteValue(username) + "'@localhost\"";
				Util.Run(MySQL, command, 0);
			}
 		}

		public static void SetPassword(string admin, string password)
		{
			Util.Run(MySQL, Credential
				+ "--execute=\"use mysql;Update user set Password=password('" + QuoteValue(password)
				+ "') where user='" + QuoteValue(admin) + "';Flush PRIVILEGES\"", 0);
		}
		
		// The mysql client reads the password from MYSQL_PWD, which child processes inherit.
		private static string BuildCredential()
		{
			Environment.SetEnvironmentVariable("MYSQL_PWD", GetRootPassword());
			return "-u" + MYSQLROOTUSER + " ";
		}

		private static string GetRootPassword()
		{
			return RegistryManager.GetValue(Registry.LocalMachine, @"SOFTWARE\Minonex\Webppliance\serviceComponents\mysql\backend", "MysqlMinonexPassword");
		}
		
		public static string GetDBNameFromSiteName(string site) 
		{
			// For example, "shop.site.org" becomes "shop_site_org".
			return site.Replace(".", "_");
			
		}
		
		/// <summary>
		/// Maps the site user name to a database user name
		/// </summary>
		/// <param name="username"></param>
		/// <returns></returns>
		public static string GetDBUserNameFromSiteUserName(string username) 
		{
			// For example, "a.b@c-d.net" becomes "a_b_c_d_net". Cutting to 16 characters can map
			// different site users to the same name.
			username = username.Replace('@','_');
			username = username.Replace('.', '_');
			username = username.Replace('-', '_');
			if (username.Length > 16)
			{
				username = username.Substring(0,16);
			}
			return username;
		}

		/// <summary>
		/// Updates the specified database with the provided sql query
		/// </summary>
		/// <param name="dbname">database to be updated</param>
		/// <param name="sql">sql query of the form "Drop Table";-- causes mysql to run
		/// the specified commands</param>
		public static void UpdateDB(string dbname, string sql) 
		{
			// sql is appended as is and no closing double quote is added, so the text passed in
			// must end the --execute argument itself.
			Util.Run(MySQL, Credential + "--execute=\"use `" + QuoteName(dbname) + "`;" + sql, 0);
		}


	}
}
