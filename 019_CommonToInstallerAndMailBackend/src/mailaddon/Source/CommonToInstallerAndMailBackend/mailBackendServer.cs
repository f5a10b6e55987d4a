using System;
using Microsoft.Win32;
using System.IO;
using System.Security;
using System.Text;

namespace Minonex.Services.mail.Backend
{
	public class mailBackendServer : MarshalByRefObject, mailRemotingInterface
	{
		private string m_vendorname;
		private string m_mailservername;
		private string m_mailserverversion;
		private string m_mailapiextension;
		private string m_mailapiinterpreter;
		private string m_mailapipath;
		private string m_mailapiinterpreterparams;
		private bool   m_3xcompliantapi;

		private SyteFen.MinonexServiceBackend m_eblib;

		public mailBackendServer()
		{
			// getting info from registry
			RegistryKey rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance\\mailaddon");
			if(rkey == null)
			{
				throw new Exception("Mail addon is not installed OR is found to be corrupt");
			}
		
			m_vendorname		= (string) rkey.GetValue("VendorName");
			m_mailservername	= (string) rkey.GetValue("MailServerName");
			m_mailserverversion = (string) rkey.GetValue("MailServerVersion");
			m_mailapiextension	= (string) rkey.GetValue("MailAPIExtension");
			m_mailapiinterpreter= (string) rkey.GetValue("MailAPIInterpreter");
			m_mailapiinterpreterparams = (string) rkey.GetValue("MailAPIInterpreterParams");

			if( m_vendorname == null || m_mailservername == null || m_mailserverversion == null ||
				m_mailapiextension == null || m_mailapiinterpreter == null || m_mailapiinterpreterparams == null)
			{
				throw new Exception("Mail addon is not installed OR is found to be corrupt");
			}
		
			string thirdFlag = (string) rkey.GetValue("3xcompliantapi");
			if (thirdFlag == null )
				//non existant key means its a 3.1x implementation
				m_3xcompliantapi = false;
			else
				m_3xcompliantapi = true;
	
			// initializing sytefen 
			m_eblib = new SyteFen.MinonexServiceBackend();

			// the API scripts live in the mailapi folder below the webhosting install path
			m_mailapipath = m_eblib.GetWebhostingInstallPath().TrimEnd('\\') + "\\mailapi\\" ;
		}

		// since there is no access to the master logger for this dll in the backend,
		// check in registry for install path and log the message in the file there mailapi.log
		private void Log(string message)
		{
			// if any error encountered here just skip the logging
			try 
			{	
				RegistryKey rkey   = Registry.LocalMachine.OpenSubKey(Minonex.WVH.Constants.SDPKEY, false);
				string logfile = (string) rkey.GetValue("InstallPath");
				logfile += "Logs\\mailapi.log";
				rkey.Close();
			
				StreamWriter sw = new StreamWriter(logfile, true);
				sw.WriteLine(message);
				sw.WriteLine();
				sw.Close();
			}
			catch
			{
				//do nothing
			}
		}

		// wraps an argument in quotes so that embedded quotes and backslashes reach the script unchanged
		private static string QuoteArgument(string arg)
		{
			StringBuilder sb = new StringBuilder("\"");
			int backslashes = 0;
			if (arg != null)
			{
				foreach (char ch in arg)
				{
					if (ch == '\\')
					{
						backslashes++;
						continue;
					}
					sb.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
					sb.Append(ch);
					backslashes = 0;
				}
			}
			sb.Append('\\', backslashes * 2);
			sb.Append('"');
			return sb.ToString();
		}

		// true when the given path resolves to a location below the mailapi folder
		private bool IsInMailApiPath(string path)
		{
			string basePath = Path.GetFullPath(m_mailapipath);
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}


		public void InvokeMailAPI( string mailapiname, string[] args, out string stdout )
		{
			//check if api name has corresponding script
			string mailapiscript = m_mailapipath + mailapiname + "." + m_mailapiextension;
	
			if( IsInMailApiPath( mailapiscript ) == false || File.Exists( mailapiscript ) == false )
			{
				throw new Exception(mailapiscript + " is not implemented by the mail vendor");
			}
			else
			{
				string cmd;
				string cmdparams;

				if( m_mailapiinterpreter == "" )
				{
					//native executable script
					// no interpreter assume that the api will be a valid executable
					cmd = mailapiscript;
					cmdparams = "";
				}
				else
				{
					//interpreted script
					cmd = m_mailapiinterpreter;
					cmdparams = m_mailapiinterpreterparams + " " + "\"" + mailapiscript + "\"";
				}

				if (cmdparams != "")
				{
					cmdparams += " ";
				}

				string stderr;
				int	   returncode;

				foreach(string param in args)
				{
					// wrap each parameter in '"' signs
					cmdparams += QuoteArgument(param) + " ";
				}
				if( cmdparams != "" )
				{
					// trim the extra space that was entered at the end
					cmdparams = cmdparams.Substring(0, cmdparams.Length-1);
				}

				// Logging 
				Log("--------------------------------------");
				Log("Executing command: *"+cmd+"* *"+cmdparams+"*");
				m_eblib.ExecuteCommand(cmd, cmdparams, out returncode, out stdout, out stderr);
				Log("Exit code: "+returncode);
				Log("Standard out: "+stdout);
				Log("Standard err: "+stderr);
				Log("--------------------------------------");
				// Logging ends

				if( returncode != 0 )
				{
					// stdout is returned in the error message so that the webui can read the result of the 
					// script 
					throw new Exception(string.Format("{0} {1}",stdout, stderr));
				}
			}
		}
		
		//Code related to the division of api path from mail path
		public bool NeedBackwardCompatibility()
		{
			return m_3xcompliantapi;
		}
			
	}
}
