/*
 * Moves this server to a new IP address and/or fully qualified name by rewriting local state. It
 * updates MySQL user hosts, DNS zones and records through the WMI MicrosoftDNS namespace, the IIS
 * default site's SSL binding, a mail add-on script, and per-site web-hosting IPs through the pe
 * connection. ChangeServerIP is the entry point: it reads the old IP and FQDN from the registry
 * and chooses steps by comparing them with the new values. DNS work goes through a small layer in
 * which each call opens its own WMI scope, and records travel as "owner|type|data" strings or
 * EDictionary objects. Most failures are caught and dropped so the later steps still run.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.IO;
using System.Management;
using System.DirectoryServices;
using System.Data.SqlClient;
using System.Diagnostics;
using Minonex.PEConnection;
using LanmeFen.Backend;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Networkconfiguration
{
	/// <summary>
	/// Holds one pe connection plus the credentials it was opened with. UpdateSites needs both,
	/// because it switches pe to each reseller's login and then back to this user's login.
	/// </summary>
	internal class SimpleConnection
	{
		/// <summary>
		/// Set in the constructor and set to null by LogOut, so no method that uses pe may be
		/// called after LogOut.
		/// </summary>
		private ProvEngineConn pe;
		private string user, password;

		public SimpleConnection(string user, string password, string child)
		{
			pe = new ProvEngineConn();
			// In Ensimspek 2.0, if we can't connect we will bomb out at the first actual call
			pe.SetLoginInfo(user, password, null, true);
			// These copies let UpdateSites log pe back in as this user after it has switched to a
			// reseller's account.
			this.user = user;
			this.password = password;
		}

		public void LogOut()
		{
			// Ends the session and drops the reference, so this instance can't be used for pe
			// calls again.
			pe.Logout();
			pe = null;
		}

		/// <summary>
		/// Keeps the SQL Server role row and the OU short names in step with the machine name. It
		/// connects to the local default instance named after the machine, using Windows
		/// authentication. If the machine was renamed from OLD to NEW, the select returns "OLD",
		/// which differs, so the role row with RoleTypeId 1 becomes NEW, and every OU row whose
		/// shortname is OLD gets both ShortName and Name set to NEW.
		/// </summary>
		public static void UpdateDBComputerName()
		{
			try
			{
				string s_CurrentNetBiosServerName = System.Environment.MachineName;
				string ConnString = "Data Source=" + s_CurrentNetBiosServerName + ";Trusted_Connection=Yes";
				SqlConnection Connection = new SqlConnection(ConnString);
				string s_Cmd = "select Name from Minonex_ResourceManager.dbo.Role where RoleTypeId=1";
				SqlCommand sqlCommand = new SqlCommand(s_Cmd, Connection);
				sqlCommand.CommandText = s_Cmd;
				Connection.Open();
				// ExecuteScalar yields the first column of the first row, or null when no row
				// matches; in that case ToString throws and the empty catch ends the method.
				object o_OldNetBiosServerName = sqlCommand.ExecuteScalar();
				// An ordinal, case-sensitive comparison, so a name that differs only in case still
				// triggers both updates.
				if (s_CurrentNetBiosServerName != o_OldNetBiosServerName.ToString())
				{
					//Now that we know the old name, fix the DB with the new name.
					string s_Command = "Update Minonex_ResourceManager.DBO.Role set Name=@newName where RoleTypeId=1";
					sqlCommand.CommandText = s_Command;
					// The same SqlCommand is reused, so @newName stays attached when the OU update
					// runs below; only @oldName has to be added for it.
					sqlCommand.Parameters.Add(new SqlParameter("@newName", s_CurrentNetBiosServerName));
					sqlCommand.ExecuteNonQuery();

					//The bug has the DB holding the fully qualified domain name, but the reseller OU
					//still using the old name, which is needed when making calls to the App Server.  To fix
					//this I need to update the shortname column and name column for the shortname to the new
					//DB name.
					s_Command = "Update Minonex_WVH_Configuration.DBO.OU set ShortName=@newName, Name=@newName where shortname=@oldName";
					sqlCommand.CommandText = s_Command;
					sqlCommand.Parameters.Add(new SqlParameter("@oldName", o_OldNetBiosServerName));
					sqlCommand.ExecuteNonQuery();
				}
			}
			catch
			{
				//Let the upgrade continue if this update fails.
			}
		}
		
		public void SetRedirect(string newServerFQDN) 
		{
			try
			{
				string strPath = "IIS://LocalHost/w3svc/1/ROOT";
				string iispath = "";
				DirectoryEntry directoryEntry = new DirectoryEntry (strPath);
				PropertyValueCollection properties = directoryEntry.Properties["Path"];

				if (properties != null && properties.Count > 0 ) 
				{
					iispath = properties[0] + "\\default.asp";
				}
				string htmlText = "<html><body><%response.redirect(\"https://"+newServerFQDN+"/admin\")%></body></html>";
				// This StreamWriter constructor replaces any existing file at the path rather than
				// appending to it.
				StreamWriter sw = new StreamWriter(iispath);
				sw.WriteLine(htmlText);
				sw.Close();
			}
			catch {}
		}

		/// <summary>
		/// Runs the steps in a fixed order and always returns true. When only the IP changes, the
		/// forward zone's A records are rewritten in place, the 443 binding is moved, the reverse
		/// zone is handled, the mail script runs and sites are updated. When the name changes,
		/// MySQL, the copied forward zone and other zones' references come first. Exceptions from
		/// ConfigureW3svc_DWS and UpdateSites reach the caller, because only ConfigureMail is
		/// wrapped.
		/// </summary>
		public bool ChangeServerIP(string newServerIP, string newServerFQDN) 
		{
			// serverip is still the old serverip at this stage
			string OldServerIP = GetServerIPAddress();
			// Only the stored name is lowercased. newServerFQDN is compared as given, so a
			// difference in case alone counts as a rename.
			string OldServerFQDN = GetServerFQDN().ToLower();

			if(OldServerFQDN != newServerFQDN)
			{
				// The order matters: the new forward zone is built from the old one (the raw
				// registry value is passed, not the lowercased copy) before other zones are
				// repointed to the new name.
				configureMysql(OldServerFQDN, newServerFQDN);
				CopyDNSFQDNZone(GetServerFQDN(), newServerFQDN, newServerIP);
				configureDNS(OldServerFQDN, newServerFQDN, newServerIP);
			}

			if((OldServerFQDN == newServerFQDN) && (OldServerIP != newServerIP))
			{
				// This runs only when the name is unchanged, because after a rename
				// CopyDNSFQDNZone has already written the A records with the new IP.
				UpdateDNSFQDNZone(GetServerFQDN(),OldServerIP, newServerIP);
			}

			if(OldServerIP != newServerIP) 
			{
				ConfigureW3svc_DWS(newServerIP);
			}

			// Runs on every call. When both addresses share the same first three octets, the old
			// and new reverse zones are one zone and it is edited in place.
			CopyDNSRevZone(OldServerIP, newServerIP, OldServerFQDN, newServerFQDN);

			try
			{
				// ConfigureMail throws, for example, when the product registry key is absent;
				// swallowing that lets UpdateSites still run.
				ConfigureMail(OldServerIP, newServerIP, OldServerFQDN, newServerFQDN);
			}
			catch { }

			if(OldServerIP != newServerIP) 
			{
				UpdateSites(OldServerIP, newServerIP);
			}

			return true;
		}

		/// <summary>
		/// Repoints name-based web hosting from the old IP to the new one in two passes. The first
		/// pass uses the current login. The second logs in as each reseller, read from the "User"
		/// table, and lists the sites that login sees. In each pass, a WebHosting service that is
		/// not IP-based and is bound to OldServerIP gets the new ip plus both notification flags,
		/// and each site with changes is sent back in one SiteUpdateServices call.
		/// </summary>
		private void UpdateSites(string OldServerIP, string NewServerIP)
		{
			/// master
			SearchObject so = new SearchObject();
			SiteDataList sdl = pe.GetSiteDataList(so);
			foreach (SiteData sd in sdl.sites)
			{
				OUKey sk = new OUKey(sd.OUID);
				SiteInfo si = pe.GetSiteInfo(sk);
				// Sized for every service, but only the first numOfChangedServices slots are
				// filled; the remaining slots stay null and the array is passed as it is.
				VirtualServiceInfo[] vsi = new VirtualServiceInfo[si.Services.Length];
				int numOfChangedServices = 0;
				foreach (VirtualServiceInfo v in si.Services)
				{
					if (v.Name == "WebHosting")
					{
						// These casts throw if a config lacks the key or holds another type;
						// nothing here catches that, so the exception ends UpdateSites.
						if (!(bool)v.VirtualService.config["IsIpbased"])
						{
							if ((string)v.VirtualService.config["ip"] == OldServerIP)
							{
								v.VirtualService.config["ip"] = NewServerIP;
								v.VirtualService.config["ChangeIPNotification"] = true;
								v.VirtualService.config["GlobalChangeIPNotification"] = true;

								vsi[numOfChangedServices] = v;
								numOfChangedServices++;
							}
						}
					}
				}
				if (numOfChangedServices > 0)
				{
					try
					{
						pe.SiteUpdateServices(sk, vsi);
					}
					catch {}
				}

			}

			// resellers & sub accounts
			/// master
			ResellerInfoList ril = pe.GetResellerInfoList(so);
			ResellerInfo [] ris = ril.resellers;
			// Opens the WVH database on the local machine, where each reseller's user name and
			// encrypted password are looked up by OUID.
			DBManager dms = new DBManager(System.Environment.MachineName, Constants.WVHDB);
			dms.connect();
			for (int i = 0; i < ris.Length; i++)
			{
				ResellerData rd = ris[i].Reseller;
				/// store existing master
				SearchObject suso = new SearchObject();
				suso.AddComparison("OUID", rd.OUID.ID);
				// If the lookup or SimpleDecrypt fails, pe keeps its previous login, and the site
				// list below reflects that login instead.
				try
				{
					string passwd = dms.singleSelect("\"User\"", "EPassword", suso) as string;
					passwd = Util.SimpleDecrypt(passwd, Util.USERPWD_KEY);
					string userName = dms.singleSelect("\"User\"", "UserName", suso) as string;
					pe.SetLoginInfo(userName, passwd, null, true);
				}
				catch (Exception e)
				{
					string str = e.Message;
				}
				
				/// login if reseller, if sub will be default as parent is the login admin
				SearchObject so1 = new SearchObject();
				SiteDataList sdl1 = pe.GetSiteDataList(so1);
				foreach (SiteData sd1 in sdl1.sites)
				{
					OUKey sk1 = new OUKey(sd1.OUID);
					SiteInfo si1 = pe.GetSiteInfo(sk1);
					VirtualServiceInfo[] vsi1 = new VirtualServiceInfo[si1.Services.Length];
					int numOfChangedServices1 = 0;
					foreach (VirtualServiceInfo v1 in si1.Services)
					{
						if (v1.Name == "WebHosting")
						{
							if (!(bool)v1.VirtualService.config["IsIpbased"])
							{
								if ((string)v1.VirtualService.config["ip"] == OldServerIP)
								{
									v1.VirtualService.config["ip"] = NewServerIP;
									v1.VirtualService.config["ChangeIPNotification"] = true;
									v1.VirtualService.config["GlobalChangeIPNotification"] = true;

									vsi1[numOfChangedServices1] = v1;
									numOfChangedServices1++;
								}
							}
						}
					}
					if (numOfChangedServices1 > 0)
					{
						try
						{
							// The update is sent under this object's own credentials. After the
							// first changed site, pe stays on that login for the rest of this
							// reseller's sites, until the next reseller's SetLoginInfo.
							pe.SetLoginInfo(user, password, null, true);
							pe.SiteUpdateServices(sk1, vsi1);
						}
						catch {}
					}	
				}
			}
		}

		/// <summary>
		/// Finds the first IIsWebServer under W3SVC whose ServerComment is "Default Web Site" and
		/// replaces its SecureBindings with the single entry "&lt;newServerIP&gt;:443:", with an
		/// empty host header. The metabase entry Name is the numeric site ID, which is why
		/// int.Parse is used. Exceptions are not caught here.
		/// </summary>
		private void ConfigureW3svc_DWS(string newServerIP)
		{
			DirectoryEntry deroot = new DirectoryEntry("IIS://localhost/W3SVC");
			string strServerBindings = "IIsWebServer";
			string strKeyType = "KeyType";
			try
			{
				foreach (DirectoryEntry de in deroot.Children)
				{
					string na;
					na = (string) GetProperty(de, strKeyType);
					if (na == strServerBindings)
					{
						string sc;
						sc = (string)GetProperty(de,"ServerComment");
						if (sc=="Default Web Site")
						{
							ArrayList al = new ArrayList();
							string str = newServerIP + ":443:";
							al.Add(str);
							this.ArrayList2Bindings("w3svc", int.Parse(de.Name), al, "SecureBindings");	
							break;
						}
					}
				}
			}
			finally
			{
				// Closes the root entry even when enumeration or the binding write throws; the
				// exception still propagates.
				if (deroot!=null)
					deroot.Close();
			}
		}

		private void ConfigureMail(
			string OldServerIP, 
			string NewServerIP, 
			string OldServerFQDN, 
			string NewServerFQDN)
		{
			RegistryKey parentkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance");
			string cmd;
			string args;
			string mailextension, mailinterpreter, mailinterpreterparams;

			string path = (string) parentkey.GetValue("InstallPath");
			// Trimming first gives exactly one backslash before mailapi, whether or not
			// InstallPath ends with one.
			path = path.TrimEnd('\\') + "\\mailapi\\";

			RegistryKey subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance\\mailaddon");
			if (subkey != null)
			{
				mailextension = (string)subkey.GetValue("MailAPIExtension");
				path += "EChangeNetworkSettings." + mailextension;

				mailinterpreter = (string)subkey.GetValue("MailAPIInterpreter");
				mailinterpreterparams = (string) subkey.GetValue("MailAPIInterpreterParams");

				if (File.Exists(path))
				{
					// Only an empty string selects direct execution. A missing value is null,
					// which takes the interpreter branch with a null command that Execute's catch
					// absorbs.
					if (mailinterpreter == "")
					{
						cmd = path;
						args = "";
					}
					else
					{
						cmd = mailinterpreter;
						args = mailinterpreterparams + " \"" + path + "\"";
					}
					// Adds a separator between the script path and the first quoted value. The
					// check matters only when a direct run leaves args empty.
					if (args != "") args += " ";

					string [] args1 = { OldServerIP, OldServerFQDN, NewServerIP, NewServerFQDN };

					foreach (string arg in args1)
					{
						args += "\"" + arg + "\" ";
					}
					// Removes the trailing space the loop leaves after the last quoted argument.
					// args is never empty here, because the loop always appends four entries.
					if (args != "") args = args.Substring(0,args.Length-1);

					Execute(cmd, args);
				}
			}
		}

		/// <summary>
		/// Starts the command without the shell and blocks until it exits. Start failures are
		/// dropped, and the exit code is not examined.
		/// </summary>
		public void Execute(string command, string args)
		{
			try
			{
				Process proc = new Process();
				proc.StartInfo.FileName = command;
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.RedirectStandardOutput = true;
				proc.StartInfo.Arguments = args;
				proc.Start();
				proc.WaitForExit();
				proc.Close();
			}
			catch {}
		}

		//*****************************
		//**** M Y S Q L *********************************************

		private void configureMysql(string OldServerFQDN, string NewServerFQDN)
		{
			// Renames MySQL accounts from the old host to the new one with mysql.exe on the system
			// drive. The drive letter comes from SystemDirectory: "C:\Windows\system32" splits at
			// ':' to give "C", so the path is C:\mysql\bin\mysql.exe. The password follows -p with
			// no space, as the mysql client needs for an inline password. The process is started
			// but not awaited.
			Process p = new Process(); 
			p.EnableRaisingEvents = false; 
			string drv = System.Environment.SystemDirectory;  
			string[] dd = drv.Split(':');
			p.StartInfo.FileName = dd[0]+":\\mysql\\bin\\mysql.exe"; 
			string s = " -u minonex -p" + GetRootPassword() + " --execute=\"update user set Host='" + EscapeMysqlLiteral(NewServerFQDN) + "' where Host='" + EscapeMysqlLiteral(OldServerFQDN) + "'\" mysql" ; 
			p.StartInfo.Arguments = s;
			try
			{ 
				p.Start();
			}
			catch (Exception) 
			{ 
				return; 
			} 
		}

		/// <summary>
		/// Escapes a value for a single-quoted MySQL literal inside the double-quoted --execute
		/// argument. Backslashes are doubled first so the escapes added next are not doubled again;
		/// O'x becomes O\'x. Null is returned unchanged.
		/// </summary>
		private static string EscapeMysqlLiteral(string value)
		{
			if (value == null)
				return value;
			return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"");
		}
		
		/// <summary>
		/// Repoints every zone except the new forward zone away from the old server name. NS and
		/// CNAME entries pointing at the old name get a replacement with the new name; the SOA
		/// primary server is replaced when it equals the old name; MX entries keep their
		/// preference. Names in WMI record data end with '.', which is why the comparisons use
		/// OldServerFQDN + ".".
		/// </summary>
		public void configureDNS(string OldServerFQDN,string NewServerFQDN, string newIP)
		{
			string[] arr;
			foreach (string zone in GetZones())
			{
				if(zone == NewServerFQDN)
					continue;
				foreach (string recs in GetAllDNSRecords(zone))
				{
					// Each entry is "owner|type|data" as built by GetAllDNSRecords, so arr[1] is
					// the record type and arr[2] is the raw RecordData.
					arr = recs.Split('|');
					if((arr[1] == "NS") || (arr[1] == "CNAME"))
					{
						if(GetDNSRecord(arr[0], arr[1], OldServerFQDN + ".", zone) != null)
						{
							EDictionary edRecData = new EDictionary();
							edRecData.Add("Type", arr[1]);
							edRecData.Add("Data" , NewServerFQDN);
							edRecData.Add("ContainerName" , zone);
							edRecData.Add("OwnerName" , arr[0]);
							// The new record is added before the old one is deleted, so the zone
							// is never left without the reference.
							AddDNSRecord(edRecData);
							DeleteDNSRecord(zone, arr[1], OldServerFQDN + ".", zone);
						}
					}
					else if(arr[1] == "SOA")
					{
						EDictionary edData = GetSOARecord(zone);
						SOARecord myData =  new SOARecord();
						EDictionary.EDictionary2Class(edData, myData);
						// Server is the first RecordData token, which keeps its trailing dot, so
						// it is compared with the dotted old name.
						if(myData.Server == OldServerFQDN + ".")
						{
							myData.Server = NewServerFQDN;
							EDictionary newData = EDictionary.Class2EDictionary(myData);
							this.SetSOARecord(zone, newData);
						}
					}
					else if((arr[1] == "MX") && (arr[2] == OldServerFQDN + "."))
					{
						if(GetDNSRecord(arr[0], arr[1], arr[2], zone) != null)
						{
							EDictionary recordData = GetDNSRecord(arr[0], arr[1], arr[2], zone);
							DNS_MX_Record record = new DNS_MX_Record();
							EDictionary.EDictionary2Class(recordData, record);
							// The existing preference is carried over, so the rewritten MX record
							// keeps its priority.
							int pref = record.DeliveryPrecedence;

							EDictionary edRecData = new EDictionary();
							edRecData.Add("Type", arr[1]);
							edRecData.Add("Data" , NewServerFQDN);
							edRecData.Add("Preference", pref);
							edRecData.Add("ContainerName" , zone);
							edRecData.Add("OwnerName" , arr[0]);
							AddDNSRecord(edRecData);
							DeleteDNSRecord(arr[0], arr[1], arr[2], zone);
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates a zone with the MicrosoftDNS_Zone CreateZone method, using positional arguments:
		/// the name, type 0, and false in the last slot (AddDNSRevZone passes true there). Every
		/// failure is caught, so it always returns true, and callers' retval checks always pass.
		/// </summary>
		private bool AddDNSZone(string Host)
		{
			ManagementClass target = null;
			try
			{
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions options = new ObjectGetOptions();
				target = new ManagementClass(Scope, TargetPath , options);
			}
			catch(Exception ){}

			object [] objExecParams = null;
			try
			{
				objExecParams = new object[7];
				objExecParams.SetValue((Host), 0);
				objExecParams.SetValue(0, 1);
				objExecParams.SetValue(false, 2);
				objExecParams.SetValue(false, 2);
				objExecParams.SetValue("", 3);
				objExecParams.SetValue("", 5);
				objExecParams.SetValue(false, 6);
			}
			catch(Exception){}

			try
			{
				target.InvokeMethod("CreateZone", objExecParams);
			}
			catch(Exception ){}
			return true;
		}

		private void CopyDNSFQDNZone(string OldServerFQDN, string NewServerFQDN, string newIP)
		{
			string fqdn = NewServerFQDN;
			string[] arr;

			bool retval = this.AddDNSZone(fqdn);
			foreach (string recs in GetAllDNSRecords(fqdn))
			{
				arr = recs.Split('|');
				if(arr[1] == "A")
				{
					DeleteDNSRecord(arr[0], "A", arr[2], fqdn);
				}
			}

			if(retval)
			{
				foreach (string recs in GetAllDNSRecords(OldServerFQDN))
				{
					arr = recs.Split('|');
					if ((arr[1] == "NS") || (arr[1] == "CNAME") || (arr[1] == "A"))
					{
						EDictionary edRecData = new EDictionary();
						edRecData.Add("Type", arr[1]);
						if(arr[1] == "A")
						{
							edRecData.Add("Data" , newIP);
						}
						else
						{
							edRecData.Add("Data" , NewServerFQDN);
						}
						edRecData.Add("ContainerName" , fqdn);
						string newDNS = arr[0].Replace(OldServerFQDN, fqdn);
						edRecData.Add("OwnerName" , newDNS);
						AddDNSRecord(edRecData);
						if(arr[1] == "NS")
						{
							// Removes the NS record at the new zone's apex that still points at
							// the old name, leaving the one just added for the new name.
							DeleteDNSRecord(fqdn, arr[1], OldServerFQDN.ToLower() + ".", fqdn);
						}
					}
					else if(arr[1] == "SOA")
					{
						EDictionary edData = GetSOARecord(OldServerFQDN);
						SOARecord myData =  new SOARecord();
						EDictionary.EDictionary2Class(edData, myData);
						myData.Server = NewServerFQDN;
						EDictionary newData = EDictionary.Class2EDictionary(myData);
						this.SetSOARecord(fqdn, newData);
					}
					else if(arr[1] == "MX")
					{
						EDictionary recordData = GetDNSRecord(arr[0], arr[1], arr[2], OldServerFQDN);
						DNS_MX_Record record = new DNS_MX_Record();
						EDictionary.EDictionary2Class(recordData, record);
						int pref = record.DeliveryPrecedence;

						EDictionary edRecData = new EDictionary();
						edRecData.Add("Type",arr[1]);
						// The MX entry is written with newIP as its data and the new zone name as
						// its owner, keeping the old preference.
						edRecData.Add("Data",newIP);
						edRecData.Add("Preference",pref);
						edRecData.Add("ContainerName",fqdn);
						edRecData.Add("OwnerName",fqdn);
						AddDNSRecord(edRecData);
					}
					
				}
				// The old zone is deleted only after every record has been copied out of it.
				DeleteZone(OldServerFQDN); 
			}
		}

		/// <summary>
		/// For a server whose name stays the same, replaces each A record in its forward zone whose
		/// data is oldIP with one pointing at newIP, keeping the owner. The add comes before the
		/// delete so the owner always has an A record.
		/// </summary>
		private void UpdateDNSFQDNZone(string OldServerFQDN,string oldIP, string newIP)
		{
			string fqdn = OldServerFQDN;
			string[] arr;

			foreach (string recs in GetAllDNSRecords(fqdn))
			{
				arr = recs.Split('|');
				
				if(((arr[1] == "A") && ((GetDNSRecord(arr[0].ToLower(), "A", oldIP,fqdn)) != null)))
				{
					EDictionary edRecData = new EDictionary();
					edRecData.Add("Type","A");
					edRecData.Add("Data",newIP);
					edRecData.Add("ContainerName",fqdn);
					edRecData.Add("OwnerName",arr[0]);
					AddDNSRecord(edRecData);
					DeleteDNSRecord(arr[0], "A", oldIP, fqdn);
				}
			}
		}

		/// <summary>
		/// Deletes every zone whose ContainerName matches ZoneName, ignoring case. Errors are
		/// dropped.
		/// </summary>
		public void DeleteZone(string ZoneName)
		{
			try
			{
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions options = new ObjectGetOptions();
				ManagementClass target = new ManagementClass(Scope,TargetPath,options);
				foreach (ManagementObject obj in target.GetInstances())
				{
					string upper1 = ZoneName.ToUpper();
					string upper = obj.Properties["ContainerName"].Value.ToString().ToUpper();
					if(upper == upper1)
						obj.Delete();
				}
			}
			catch(Exception){}
		}
		
		/// <summary>
		/// Moves the server's reverse DNS from the old /24 zone to the new one. An IP a.b.c.d maps
		/// to the zone "c.b.a.in-addr.arpa". An address that does not split into four parts gives
		/// an empty zone name.
		/// </summary>
		private void CopyDNSRevZone(string OldServerIP, string NewServerIP, string OldServerFQDN, string NewServerFQDN)
		{
			string stNewIP = NewServerIP;
			string [] address = stNewIP.Split('.');
			string newzone = "";
			if(address.Length == 4)
			{
				newzone = address[2].ToString() + "." +  address[1] + "." + address[0] + ".in-addr.arpa";
			}

			string stOldIP = OldServerIP;
			string [] address1 = stOldIP.Split('.');
			string oldzone = "";
			if(address1.Length == 4)
			{
				oldzone = address1[2].ToString() + "." +  address1[1] + "." + address1[0] + ".in-addr.arpa";
			}

			bool retval = true;
			string[] records;

			// When both IPs share the first three octets, no zone is created and the records below
			// are rewritten within the same zone.
			if(oldzone != newzone)
			{
				retval = AddDNSRevZone(newzone);
				DeleteDNSRecord(newzone, "NS", OldServerFQDN.ToLower() + ".", newzone);
			}
			
			
			if(retval)
			{
				records = GetAllDNSRecords(oldzone);

				foreach (string recs in records)
				{
					string [] record = recs.Split('|');

					if((record[1] == "NS") || (record[1] == "CNAME"))
					{
						EDictionary edRecData = new EDictionary();
						edRecData.Add("Type", record[1]);
						if(record[2] == OldServerFQDN + ".")
						{
							edRecData.Add("Data" , NewServerFQDN);
						}
						else
						{
							edRecData.Add("Data" , record[2]);
						}

						edRecData.Add("ContainerName" , newzone);
						edRecData.Add("OwnerName" , newzone);
						// The built record is added only when it pointed at the old name and the
						// name really changed; otherwise nothing is written.
						if((record[2] == OldServerFQDN + ".") && (NewServerFQDN != OldServerFQDN))
						{
							AddDNSRecord(edRecData);
							DeleteDNSRecord(newzone, record[1], OldServerFQDN + ".", newzone);
						}
					}
					else if(record[1] == "PTR")
					{
						EDictionary edRecData = new EDictionary();
						edRecData.Add("Type", record[1]);
						edRecData.Add("Data" , record[2]);
						edRecData.Add("ContainerName" , newzone);
						// Compares the owner with the old last octet under the new zone name. With
						// old a.b.c.5 and new a.b.c.9 in one zone, owner 5.c.b.a.in-addr.arpa
						// becomes 9.c.b.a.in-addr.arpa, and the delete then removes the entry for
						// 5.
						if(record[0] == address1[3] + "." + newzone)
						{
							edRecData.Add("OwnerName" , address[3] + "." + newzone);
						}
						else
						{
							edRecData.Add("OwnerName" , record[0]);
						}
						AddDNSRecord(edRecData);
						DeleteDNSRecord(address1[3] + "." + newzone, "PTR", record[2], newzone);
					}
					else if(record[1] == "SOA")
					{
						// The SOA is copied from the old zone, with only the primary server
						// replaced.
						EDictionary edData = GetSOARecord(oldzone);
						SOARecord myData =  new SOARecord();
						EDictionary.EDictionary2Class(edData, myData);
						myData.Server = NewServerFQDN;
						EDictionary newData = EDictionary.Class2EDictionary(myData);
						this.SetSOARecord(newzone, newData);
					}
					else if(record[1] == "MX")
					{
						EDictionary recordData = GetDNSRecord(record[0], record[1], record[2], newzone);
						DNS_MX_Record rec = new DNS_MX_Record();
						EDictionary.EDictionary2Class(recordData, rec);
						int pref = rec.DeliveryPrecedence;

						EDictionary edRecData = new EDictionary();
						edRecData.Add("Type", record[1]);
						if(record[2] == OldServerFQDN)
						{
							edRecData.Add("Data" , NewServerFQDN);
						}
						else
						{
							edRecData.Add("Data" , record[2]);
						}
						
						edRecData.Add("Preference", pref);
						edRecData.Add("ContainerName" , newzone);
						edRecData.Add("OwnerName" , newzone);
						AddDNSRecord(edRecData);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads ServerIP from the product key; a missing key or value is caught, and "" is
		/// returned.
		/// </summary>
		public static string GetServerIPAddress()
		{
			string serverIP = "";
			RegistryKey HKLMkey = Registry.LocalMachine;
			RegistryKey webappsubkey = HKLMkey.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance");
			try
			{
				serverIP = webappsubkey.GetValue("ServerIP").ToString();
			}
			catch (Exception){}

			return serverIP;
		}

		public static string GetServerFQDN()
		{
			string fqdn = "";
			RegistryKey HKLMkey = Registry.LocalMachine;
			RegistryKey webappsubkey = HKLMkey.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance");
			try
			{
				fqdn = webappsubkey.GetValue("ServerFQDN").ToString();
			}
			catch (Exception){}

			return fqdn;
		}

		public static string GetNamebasedIP()
		{
			string serverip = "";
			RegistryKey HKLMkey = Registry.LocalMachine;
			RegistryKey webapp = HKLMkey.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance");
			try 
			{
				serverip = webapp.GetValue("NamebasedIP").ToString();
			}
			catch(Exception){}

			return serverip;
		}

		/// <summary>
		/// Supplies the password that configureMysql passes to mysql.exe; a missing key or value
		/// gives "".
		/// </summary>
		public static string GetRootPassword()
		{
			string sqlPwd = "";
			RegistryKey HKLMkey = Registry.LocalMachine;
			RegistryKey mysqlkey = HKLMkey.OpenSubKey("SOFTWARE\\Minonex\\WEBppliance\\serviceComponents\\mysql\\backend");
			try
			{
				sqlPwd = mysqlkey.GetValue("MysqlMinonexPassword").ToString();
			}
			catch (Exception) {}

			return sqlPwd;
		}

		/// <summary>
		/// Replaces a whole multi-valued metabase property. The ADSI Put of "" clears it, AddRange
		/// adds every entry from al, and CommitChanges writes the result. Errors are dropped after
		/// the entry is closed.
		/// </summary>
		public void ArrayList2Bindings(string serviceName, int index, ArrayList al, string PropName)
		{
			DirectoryEntry entry = new DirectoryEntry("IIS://Localhost/" + serviceName + "/" + index);
			try
			{
				string[] bindingsArray = new string[al.Count];
				al.CopyTo(bindingsArray);
				entry.Invoke("Put", new Object[] { PropName, "" });
				entry.Properties[PropName].AddRange(bindingsArray);
				entry.CommitChanges();
				entry.Close();
			}
			catch (Exception) 
			{  
				if(entry!= null)
					entry.Close(); 
			}
		}

		/// <summary>
		/// Returns the first value of a directory property, or null when it has none.
		/// </summary>
		public  object GetProperty(DirectoryEntry entry, string property)
		{
			PropertyValueCollection propValues = entry.Properties[property];
			if(propValues != null && propValues.Count > 0)
				return propValues[0];
			return null;
		}
		
		/// <summary>
		/// Opens the subkey for writing, creating it if absent, and stores namevalue as a string
		/// value. Errors are dropped.
		/// </summary>
		public static void SetRegistryValue(RegistryKey parentkey, string subkeyName, string name, string namevalue)
		{
			try
			{
				RegistryKey subKey = parentkey.OpenSubKey(subkeyName, true);

				if (subKey == null)
				{
					subKey = parentkey.CreateSubKey(subkeyName);
				}

				subKey.SetValue(name, namevalue);
				subKey.Close();
			}
			catch (Exception){}
		}
		
		/// <summary>
		/// Returns "" when the subkey or the value is missing, because the null dereference is
		/// caught.
		/// </summary>
		public string GetRegistryValue(RegistryKey parentkey, string subkeyName, string name)
		{
			try
			{
				RegistryKey subKey = parentkey.OpenSubKey(subkeyName); 
				string value = subKey.GetValue(name).ToString();
				subKey.Close();
				return value;
			}
			catch (Exception){}

			return "";
		}
		
		/// <summary>
		/// Copies a registry subtree into nested Hashtables: values by name, and subkeys as child
		/// tables built recursively. A missing subkey gives null. If a value and a subkey share a
		/// name, Add throws and this level returns null.
		/// </summary>
		public Hashtable Registry2Hashtable (RegistryKey parentkey, string subkeyName)
		{
			Hashtable subtree = new Hashtable();
			try
			{
				RegistryKey subKey = parentkey.OpenSubKey(subkeyName, false); 

				if (subKey == null) return null;
				
				string [] valuenames = subKey.GetValueNames();
				foreach (string name in valuenames)
				{
					subtree.Add(name, subKey.GetValue(name));
				}
				
				string [] subkeynames= subKey.GetSubKeyNames();
				foreach (string name in subkeynames)
				{
					subtree.Add(name, Registry2Hashtable(subKey, name));
				}
				subKey.Close();
				return subtree;
			}
			catch (Exception){}

			return null;
		}
		
		private void RemoveSubKey(RegistryKey parentkey, string subkey)
		{
			try
			{	
				parentkey.DeleteSubKeyTree(subkey);
				
			}
			catch (Exception){}
		}
		
		/// <summary>
		/// The reverse of Registry2Hashtable. Nested tables become subkeys, string[] becomes a
		/// multi-string value, null entries are skipped, and every other value is written through
		/// ToString, so numbers are stored as strings.
		/// </summary>
		private void Hashtable2Registry(RegistryKey parentkey, string subkeyName, Hashtable ht)
		{
			try
			{
				RegistryKey subKey = parentkey.OpenSubKey(subkeyName, true); 

				if (subKey == null)
				{
					subKey = parentkey.CreateSubKey(subkeyName);
				}
				
				foreach (string name in ht.Keys)
				{
					if (ht[name] != null)
					{
						if (ht[name] is Hashtable)
						{ 
							Hashtable2Registry(subKey, name, (Hashtable)ht[name]);
						}
						else if (ht[name] is string[])
						{
							subKey.SetValue(name, ht[name]);
						}
						else
						{
							subKey.SetValue(name, ht[name].ToString());
						}
					}
				}
				subKey.Close();
			}
			catch (Exception){}
		}
		
		/// <summary>
		/// Renames by copying the subtree to the new path and then deleting the old one. The delete
		/// runs regardless of what the copy managed, since both helpers catch their own exceptions.
		/// </summary>
		public void RenameRegistryKey (string OldRegistryPath, string NewRegistryPath)
		{
			try
			{
				Hashtable myTable = Registry2Hashtable(Registry.LocalMachine, OldRegistryPath);
				Hashtable2Registry(Registry.LocalMachine, NewRegistryPath, myTable);
				RemoveSubKey( Registry.LocalMachine, OldRegistryPath);
				
			}
			catch (Exception){}
		}
		
		/// <summary>
		/// Returns the names of all DNS zones on the local server, or null if any WMI call fails.
		/// </summary>
		public string[] GetZones()
		{
			try
			{
				ArrayList outPut = new ArrayList();
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions options = new ObjectGetOptions();
				ManagementClass target = new ManagementClass(Scope,TargetPath,options);
				foreach (ManagementObject obj in target.GetInstances())
				{
					outPut.Add(obj.Properties["ContainerName"].Value.ToString());
				}
				return (string[])outPut.ToArray(typeof(string));
			}
			catch (Exception){}
			return null;
		}
		
		/// <summary>
		/// Lists a zone's records as "owner|type|data" strings, querying the A, SOA, NS, CNAME, MX
		/// and PTR classes in that order. Other types are left out. The zone match is exact and
		/// case-sensitive. Any failure returns null rather than a partial list.
		/// </summary>
		public string[] GetAllDNSRecords(string ZoneName)
		{
			ArrayList outPut = new ArrayList();
			string[] recordTypes = { "A","SOA", "NS", "CNAME", "MX","PTR" };
			try
			{
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions options = new ObjectGetOptions();
				ManagementClass target = new ManagementClass(Scope, TargetPath, options);
				foreach(string RecordType in recordTypes)
				{
					TargetPath = new ManagementPath("root\\MicrosoftDNS:MicrosoftDNS_" + RecordType + "Type");
					target = new ManagementClass(Scope, TargetPath, options);
					foreach (ManagementObject obj in target.GetInstances())
					{
						if(obj.Properties["ContainerName"].Value.ToString() == ZoneName)
						{
							string recEntry =  obj.Properties["OwnerName"].Value.ToString() + "|";
							recEntry = recEntry + RecordType + "|";
							recEntry = recEntry + obj.Properties["RecordData"].Value.ToString();
							outPut.Add(recEntry);
						}
					}
				}
				string[] retVal = new string[outPut.Count];
				for(int i = 0; i < outPut.Count; i++)
				{
					retVal[i] = (string)outPut[i];
				}
				return retVal;
			}
			catch(Exception ){}
			return null;
		}

		/// <summary>
		/// Finds a record by owner, type, data and zone, ignoring case, and returns it as a typed
		/// record converted to an EDictionary. Trailing dots are trimmed from names. MX data " 10
		/// mx.zone. " is trimmed and split into precedence 10 and domain "mx.zone". A match of any
		/// other type falls through the switch, and the search continues; null means nothing
		/// matched.
		/// </summary>
		public EDictionary GetDNSRecord(string Host, string Type, string Data, string ZoneName)
		{
			EDictionary edData = new EDictionary();
			try
			{
				char [] pointchars = { '.' };
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
				ObjectGetOptions options = new ObjectGetOptions();
				ManagementClass target = new ManagementClass(Scope,TargetPath,options);
				foreach (ManagementObject obj in target.GetInstances())
				{
					if((obj.Properties["ContainerName"].Value.ToString().ToUpper() == ZoneName.ToUpper()) && (obj.Properties["RecordData"].Value.ToString().ToUpper() == Data.ToUpper()) && (obj.Properties["OwnerName"].Value.ToString().ToUpper() == Host.ToUpper()))
					{
						switch(Type)
						{
							case "A":
							{
								DNS_A_Record rec = new DNS_A_Record();
								rec.Host = Host;
								rec.IPAddr = Data;
								return EDictionary.Class2EDictionary(rec);
							}
							case "NS":
							{
								DNS_NS_Record rec = new DNS_NS_Record();
								rec.Host = Host;
								rec.NameServerZone = Data.Trim(pointchars);
								return EDictionary.Class2EDictionary(rec);
							}
							case "MX":
							{
								DNS_MX_Record rec = new DNS_MX_Record();
								rec.Host = Host;
								char[] splitchars = { ' ' };
								Data = Data.Trim();
								string[] arr = Data.Split(splitchars);
								rec.MailDomain = arr[1].Trim(pointchars);
								rec.DeliveryPrecedence = System.Convert.ToInt32(arr[0]);
								return EDictionary.Class2EDictionary(rec);
							}
							case "CNAME":
							{
								DNS_CNAME_Record rec = new DNS_CNAME_Record();
								rec.Host = Host;
								rec.Alias = Data.Trim(pointchars);
								return EDictionary.Class2EDictionary(rec);
							}
						}
					}
				}
			}
			catch(Exception ){}
			return null;
		}
		/// <summary>
		/// Opens a new connection to the local root\MicrosoftDNS namespace on each call. If Connect
		/// throws, the scope is still returned, and callers' WMI calls fail in their own catch
		/// blocks.
		/// </summary>
		public ManagementScope ConnectToDNS()
		{
			ManagementScope Scope = new ManagementScope();
			
			try
			{
				string tmpstr = "\\\\localhost\\root\\MicrosoftDNS";
				Scope = new ManagementScope(tmpstr);
				Scope.Connect();
				bool mgConnected = Scope.IsConnected;
			}
			catch(Exception ){}
			return Scope;
		}
		/// <summary>
		/// Creates a record with CreateInstanceFromPropertyData: server "localhost", zone, owner,
		/// class 1, TTL 3600, then the data, or the preference and mail host for MX. The call is
		/// skipped when GetDNSRecord already finds an identical record, so adding the same record
		/// twice leaves one copy.
		/// </summary>
		public void AddDNSRecord(EDictionary RecData)
		{
			try
			{
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + RecData["Type"] + "Type");
				ObjectGetOptions options = new ObjectGetOptions();
				ManagementClass target = new ManagementClass(Scope,TargetPath,options);
				object [] objExecParams;
				if(RecData["Type"].ToString() == "MX")
				{
					objExecParams = new object[7];
					objExecParams.SetValue(RecData["Preference"], 5);
					objExecParams.SetValue(RecData["Data"], 6);
				}
				else
				{
					objExecParams = new object[6];
					objExecParams.SetValue(RecData["Data"], 5);
				}
				
				objExecParams.SetValue("localhost", 0);
				objExecParams.SetValue(RecData["ContainerName"], 1);
				objExecParams.SetValue(RecData["OwnerName"], 2);
				objExecParams.SetValue(1,3);
				objExecParams.SetValue(3600,4);
				if(RecData["Type"].ToString() == "MX")
				{
					// Builds MX data in RecordData form: preference 10 and host mx.zone give " 10
					// mx.zone.".
					string strMxData = " " + RecData["Preference"].ToString() + " " + RecData["Data"].ToString() + ".";
					if(GetDNSRecord(RecData["OwnerName"].ToString(), RecData["Type"].ToString(), strMxData, RecData["ContainerName"].ToString()) == null)
					{
						target.InvokeMethod("CreateInstanceFromPropertyData", objExecParams);
					}
				}
				else
				{
					if(GetDNSRecord(RecData["OwnerName"].ToString(), RecData["Type"].ToString(), RecData["Data"].ToString(), RecData["ContainerName"].ToString()) == null)
					{
						try
						{
							target.InvokeMethod("CreateInstanceFromPropertyData", objExecParams);
						}
						catch (Exception)
						{
						}
					}
				}
			}
			catch(Exception ){}
		}
		/// <summary>
		/// Deletes the first record whose zone, data and owner match exactly, with case-sensitive
		/// comparison. It returns 0 whether or not anything was deleted.
		/// </summary>
		public int DeleteDNSRecord(string Host, string Type, string Data, string ZoneName)
		{
			try
			{
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_" + Type + "Type");
				ObjectGetOptions options = new ObjectGetOptions();
				ManagementClass target = new ManagementClass(Scope,TargetPath,options);
				foreach (ManagementObject obj in target.GetInstances())
				{
					if((obj.Properties["ContainerName"].Value.ToString() == ZoneName) && (obj.Properties["RecordData"].Value.ToString() == Data) && (obj.Properties["OwnerName"].Value.ToString() == Host))
					{
						obj.Delete();
						return 0;
					}
				}
			}
			catch(Exception ){}
			return 0;
		}
		/// <summary>
		/// Parses a zone's SOA RecordData, split on spaces. The first token is the primary server,
		/// the tokens from the second up to seven before the end form the admin email, and the last
		/// five are the serial, refresh, retry, expire and minimum TTL. Refresh and retry are
		/// stored in minutes (/60) and expire in days (/86400); SetSOARecord multiplies them back.
		/// Integer division truncates, so a refresh of 1000 s becomes 16 and is written back as
		/// 960.
		/// </summary>
		public EDictionary GetSOARecord(string SiteName)
		{
			char[] splitchars = { ' ' };
			char[] pointchars = { '.' };
			try
			{
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_SOAType");
				ObjectGetOptions options = new ObjectGetOptions();
				ManagementClass target = new ManagementClass(Scope,TargetPath,options);
				SOARecord SOARecData = new SOARecord();
				foreach (ManagementObject obj in target.GetInstances())
				{
					if(obj.Properties["ContainerName"].Value.ToString() == SiteName)
					{
						string[] arr = obj.Properties["RecordData"].Value.ToString().Split(splitchars);
						SOARecData.Server = arr[0];
						string email = null;
						for(int i = 1; i < arr.Length - 6; i++)
						{
							email = email + " " + arr[i];
						}
						SOARecData.AdminEmail = email.Trim(splitchars).TrimEnd(pointchars);
						SOARecData.SerialNumber = System.Convert.ToInt32(arr[arr.Length - 5]);
						SOARecData.RefreshInterval = (System.Convert.ToInt32(arr[arr.Length - 4]))/60;
						SOARecData.RetryInterval = (System.Convert.ToInt32(arr[arr.Length - 3]))/60;
						SOARecData.ExpireInterval = (System.Convert.ToInt32(arr[arr.Length - 2]))/86400;
						SOARecData.MinimumTTL = System.Convert.ToInt32(arr[arr.Length - 1]);
						return EDictionary.Class2EDictionary(SOARecData);
					}
				}
			}	
			catch(Exception ){}
			return null;

		}
		/// <summary>
		/// Calls Modify on every SOA instance of the zone with TTL 3600, class 1, server, admin
		/// email and the intervals converted back to seconds. Only Modify is guarded, so a failure
		/// to connect or enumerate reaches the caller. It always returns 0.
		/// </summary>
		public int SetSOARecord(string SiteName, EDictionary NewSOARecData)
		{
			SOARecord SOARecData = new SOARecord();
			ManagementScope Scope = ConnectToDNS();
			ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_SOAType");
			ObjectGetOptions options = new ObjectGetOptions();
			ManagementClass target = new ManagementClass(Scope,TargetPath,options);
			EDictionary.EDictionary2Class(NewSOARecData, SOARecData);
			foreach (ManagementObject obj in target.GetInstances())
			{
				if(obj.Properties["ContainerName"].Value.ToString() == SiteName)
				{
					object [] objExecParams = new object[8];
					objExecParams.SetValue(3600, 0);
					objExecParams.SetValue(1,1); //class
					objExecParams.SetValue(SOARecData.Server, 2); //owner
					if(SOARecData.AdminEmail != "")
					{
						objExecParams.SetValue(SOARecData.AdminEmail, 3); //host
					}
					else
					{
						// The verbatim literal is two characters, a backslash and a zero, and is
						// sent when the admin email is empty.
						objExecParams.SetValue(@"\0",3); //host
					}
					
					objExecParams.SetValue(SOARecData.RefreshInterval * 60, 4); //refresh
					objExecParams.SetValue(SOARecData.RetryInterval * 60, 5); //retry
					objExecParams.SetValue(SOARecData.ExpireInterval * 60 * 60 * 24, 6); //expire
					objExecParams.SetValue(SOARecData.MinimumTTL, 7);
					try
					{
                       obj.InvokeMethod("Modify", objExecParams);
					}
					catch(Exception ){}
				}
			}
			return 0;

		}
		
		
		/// <summary>
		/// Creates a zone just as AddDNSZone does, except that the last CreateZone argument is
		/// true; CopyDNSRevZone uses it for the new in-addr.arpa zone. It always returns true.
		/// </summary>
		public bool AddDNSRevZone(string Host)
		{
			string strHost = Host;
			char [] splitchars = new char[]{'.'};
			string[] arr = strHost.Split(splitchars);

			ManagementClass target = null;
			try
			{
				ManagementScope Scope = ConnectToDNS();
				ManagementPath TargetPath = new ManagementPath("\\root\\MicrosoftDNS:MicrosoftDNS_Zone");
				ObjectGetOptions options = new ObjectGetOptions();
				target = new ManagementClass(Scope, TargetPath , options);
			}
			catch(Exception ){}

			object [] objExecParams = null;
			try
			{
				objExecParams = new object[7];
				objExecParams.SetValue(Host, 0);
				objExecParams.SetValue(0, 1);
				objExecParams.SetValue(false, 2);
				objExecParams.SetValue(false, 2);
				objExecParams.SetValue("", 3);
				objExecParams.SetValue("", 5);
				objExecParams.SetValue(true, 6);
			}
			catch(Exception){}

			try
			{
				target.InvokeMethod("CreateZone", objExecParams);
			}
			catch(Exception ){}
			return true;
		}
	}
}
