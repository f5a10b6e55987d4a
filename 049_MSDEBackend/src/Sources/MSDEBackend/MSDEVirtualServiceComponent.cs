/*
 * Manages one site's MSDE database through a server object that is either a local MSDEServer
 * (appliance mode) or a TCP remoting proxy. Lifecycle overrides build a Hashtable of site settings
 * with FillHashTable, add the main admin password where the server call needs it, and pass the
 * table by reference to the matching server method. Export and Import open their own SQL Server
 * connection with Windows credentials instead, backing up or restoring a database named after the
 * site with dots turned into underscores. Import first ends other sessions on that database, then
 * reapplies permissions through the server object.
 */
using System;
using System.Collections;

using System.Data;
using System.Data.SqlClient;

using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using LanmeFen.Backend;

namespace Minonex.Services.MSDE.backend
{
	public class MSDEVirtualServiceComponent : VirtualServiceComponent
	{
		//////////////////////////////////////////////////////////////////////////
		// Variables
		//////////////////////////////////////////////////////////////////////////
		private SiteData site;
		/// <summary>
		/// Every lifecycle, password and permission call goes through this, whichever branch the
		/// constructor took.
		/// </summary>
		private MSDERemoteInterface server;
        internal MSDEVSCConfig config = null;

        //////////////////////////////////////////////////////////////////////////
        // Imports
        //////////////////////////////////////////////////////////////////////////
        [ImportAttribute("homedir", PluginType.OU)] 
        private StringProperty HomeDirectory = null; 
        
        [ImportAttribute("AnonymousUserName", "w3svc")] 
        private StringProperty AnonymousUserName = null; 

        /// <summary>
        /// Called with the site's OUID; only the Password of the returned UserData is used here.
        /// </summary>
        [ImportAttribute("GetMainAdminData", 
				PluginType.ConfigManager, "ConfigManager")] 
        private ConfigGetMainAdminData GetMainAdminData = null; 

		//////////////////////////////////////////////////////////////////////////
		// Construstor
		//////////////////////////////////////////////////////////////////////////
		public MSDEVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs, SiteData site) : base(vscData, vs, site)
		{	
			this.site = site;

			if (Constants.APPLIANCE_MODE) 
			{	// instantiate local MSDE server object 
				server = new MSDEServer(); 
			} 
			else 
			{	// create tcp channel with remote backend server 
				try 
				{ 
					server = (MSDERemoteInterface) Activator.GetObject(typeof(MSDERemoteInterface),	"tcp://" + vscData.ServerName + ":19638/MSDE"); 
				} 
				catch (Exception e) 
				{ 
					throw new Exception("Can't create proxy for Urchin Remote Object", e); 
				} 
			} 
		}    
		//////////////////////////////////////////////////////////////////////////
		// Private Methods
		//////////////////////////////////////////////////////////////////////////
        private Hashtable FillHashTable()
		{
			// Produces the four keys homedir, AnonymousUserName, AdminUserName and SiteName that
			// every server call except SetPassword receives.
			Hashtable ht = new Hashtable();	

			ht.Add("homedir",HomeDirectory.Invoke()); 
			// The anonymous account is qualified with this machine's name in appliance mode and
			// with the USERDOMAIN environment variable otherwise, so machine HOST1 and user guest
			// give "HOST1\guest".
			if(Constants.APPLIANCE_MODE)
				ht.Add("AnonymousUserName",Environment.MachineName+ @"\" + AnonymousUserName.Invoke()); 
			else
				ht.Add("AnonymousUserName",Environment.GetEnvironmentVariable("USERDOMAIN") + @"\" + AnonymousUserName.Invoke()); 		
			ht.Add("AdminUserName",site.AdminUserName); 
			ht.Add("SiteName",site.Name); 
			return ht;
		}    
		//////////////////////////////////////////////////////////////////////////
		// Overriden methods
		//////////////////////////////////////////////////////////////////////////
		[ExecutionTimeoutAttribute(ExecutionTimeoutType.Modify)] 
		public override void Provision() 
		{ 
			Hashtable ht = FillHashTable();
			UserData userdata = GetMainAdminData.Invoke(site.OUID);
			// Hashtable.Add throws on a duplicate key, so the password is added here and never by
			// FillHashTable.
			ht.Add("AdminUserPassword", userdata.Password); 
			ActionLog.Info("Provisioning MSDE for Organization " + site.Name);
			server.Provision(ref ht);
		} 

		[ExecutionTimeoutAttribute(ExecutionTimeoutType.Destroy)] 
		public override void Destroy() 
		{ 
			
			// Removal errors are logged as warnings and swallowed, so Destroy does not throw.
			try 
			{ 
				Hashtable ht=FillHashTable();
				ActionLog.Info("Removing MSDE for Organization {0}", site.Name);
				server.Destroy(ref ht); 
			} 
			catch (Exception e) 
			{ 
				ActionLog.Warn("Failed to remove database from MSDE. Error : {0}", 
				e.Message); 	
			} 
		} 

		public override void Start() 
		{ 
			Hashtable ht = FillHashTable();
			UserData userdata = GetMainAdminData.Invoke(site.OUID);
			ht.Add("AdminUserPassword", userdata.Password); 
			ActionLog.Info("Starting MSDE for Organization " + site.Name);
			server.Start(ref ht);
		} 

		public override void Stop() 
		{ 
			Hashtable ht=FillHashTable();
			ActionLog.Info("Stopping MSDE for Organization " + site.Name);
			server.Stop(ref ht);	
		} 

		public override void ChangeMainAdminPassword(string username, string password) 
		{ 
			// Built by hand rather than with FillHashTable, so only these three keys reach
			// SetPassword, and the user name is the argument rather than site.AdminUserName.
			Hashtable ht = new Hashtable(); 
			ht.Add("SiteName", site.Name); 
			ht.Add("AdminUserName", username); 
			ht.Add("AdminUserPassword", password); 
			server.SetPassword(ref ht); 
		} 

		[SvcMethod(UpdateMode.Reader)] 
		public Hashtable ListDatabases() 
		{ 
			Hashtable ht = new Hashtable(); 
			// Returns a single entry mapping the derived database name to the admin user, so site
			// "a.b" yields "a_b".
			string databaseName=site.Name.Replace(".","_");
			ht.Add(databaseName, site.AdminUserName);
			return ht; 
		} 

		//////////////////////////////////////////////////////////////////////////
		// Export/Import
		//////////////////////////////////////////////////////////////////////////
		[ExecutionTimeoutAttribute(ExecutionTimeoutType.Destroy)] 
		public override void Export(string datafolderpath) 
		{ 
			ActionLog.Info("MSDEVirtualServiceComponent :: Export called");

			// Targets the local instance in appliance mode and the component's configured server
			// otherwise, authenticating as the running process's Windows account.
			SqlConnection conn = new SqlConnection("Initial Catalog=msdb;Data Source=" + (Constants.APPLIANCE_MODE ? "(local)" : data.ServerName) + ";Trusted_Connection=Yes");
			try
			{
				string databaseName = site.Name.Replace(".", "_");
				// The backup path is the folder plus the database name, so folder "D:\exp" and
				// site "a.b" give "D:\exp\a_b.dat".
				string fileName = string.Format("{0}\\{1}.dat", datafolderpath, databaseName);
				conn.Open();
				
				// WITH FORMAT overwrites whatever backup media already exists at that path.
				SqlCommand cmd = new SqlCommand("BACKUP DATABASE @databaseName TO DISK = @fileName" 
					+ "  WITH FORMAT,  NAME = @backupName",
					conn);
				cmd.Parameters.AddWithValue("@databaseName", databaseName);
				cmd.Parameters.AddWithValue("@fileName", fileName);
				cmd.Parameters.AddWithValue("@backupName", "Full Backup of " + fileName + " ");
				cmd.ExecuteNonQuery();
				ActionLog.Info("MSDEVirtualServiceComponent :: Export SUCCESSFUL");
			}
			catch (Exception e)
			{
				// Export failures are only logged, unlike Import, which rethrows.
				ActionLog.Warn("Unable to export file system data. Error: {0}", e.Message);
			}
			finally
			{
				conn.Close();
			}
		}

		[ExecutionTimeoutAttribute(ExecutionTimeoutType.Destroy)] 
		public override void Import(string datafolderpath) 
		{ 
			ActionLog.Info("MSDEVirtualServiceComponent :: Import called"); 

			SqlConnection conn = new SqlConnection("Initial Catalog=msdb;Data Source=" + (Constants.APPLIANCE_MODE ? "(local)" : data.ServerName) + ";Trusted_Connection=Yes");
			try
			{
				string databaseName = site.Name.Replace(".", "_");
				string fileName = string.Format("{0}\\{1}.dat", datafolderpath, databaseName);
				conn.Open();

				// RESTORE needs exclusive use of the database, so other sessions on it are ended
				// first; this also leaves the connection in master.
				KillDBProcesses(conn, databaseName) ;

				SqlCommand cmd=new SqlCommand("RESTORE DATABASE @databaseName FROM DISK = @fileName", conn);
				cmd.Parameters.AddWithValue("@databaseName", databaseName);
				cmd.Parameters.AddWithValue("@fileName", fileName);
				cmd.ExecuteNonQuery();

				// Runs only after a successful restore, reapplying permissions through the server
				// object with the full settings table and password.
				SetDBPermission();

				ActionLog.Info("MSDEVirtualServiceComponent :: Import SUCCESSFUL.");
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import file system data. Error: {0}", e.Message);
				// Rethrows after logging so the caller sees the failed import; the finally block
				// still closes the connection.
				throw;
			}
			finally
			{
				conn.Close();
			}

		} 

		private void KillDBProcesses(SqlConnection conn, string dbname)
		{
			DataSet ds = new DataSet(); 
			// Any error while finding or killing sessions is ignored, so the restore is still
			// attempted and may fail if the database is in use.
			try
			{
				SqlCommand cmd = new SqlCommand("use master ", conn);
				cmd.ExecuteNonQuery();
				// Joins sysprocesses to sysdatabases on dbid to list the session ids connected to
				// the named database.
				SqlDataAdapter adapter = new  SqlDataAdapter("select spid from sysprocesses sproc, sysdatabases sdb where  sproc.dbid = sdb.dbid and sdb.name = @dbName",conn);
				adapter.SelectCommand.Parameters.AddWithValue("@dbName", dbname);
				adapter.Fill(ds);
				foreach(DataRow r in ds.Tables[0].Rows)
				{
					int spid=Convert.ToInt32(r["spid"]);
					// KILL takes the session id as a literal, so the integer from Convert.ToInt32
					// is appended to the command text.
					cmd = new SqlCommand("KILL " + spid, conn);
					cmd.ExecuteNonQuery();
				}
			}
			catch(Exception)
			{
			}
			
		}

		/// <summary>
		/// Unlike the lifecycle calls, SetDBPermission receives the table by value rather than by
		/// reference.
		/// </summary>
		private void SetDBPermission()
		{
			Hashtable ht=FillHashTable();
			UserData userdata = GetMainAdminData.Invoke(site.OUID);
			ht.Add("AdminUserPassword", userdata.Password); 
			server.SetDBPermission(ht);
		}
	}
}
