/*
 * Creates, removes, enables, disables and re-permissions one SQL Server database per site on the
 * local server, using Windows authentication and a Hashtable of site settings. Each public method
 * reads its settings from the table, opens its own connection, runs system stored procedures and
 * closes the connection in a finally block. No state is kept between calls. The database name is
 * the SiteName with dots turned into underscores. When Destroy hits a SQL error, it falls back to
 * a SQL Agent job that keeps retrying the removal.
 */
using System;
using LanmeFen.Backend;
using System.Data;
using System.Data.SqlClient;

using System.IO;
using System.Collections;

using Minonex.WVH.ServicePlugin;
using Minonex.WVH;

namespace Minonex.Services.MSDE.backend
{
	/// <summary>
	/// Each method takes the site's settings; the implementations read the keys SiteName, homedir,
	/// AdminUserName, AdminUserPassword and AnonymousUserName.
	/// </summary>
	public interface MSDERemoteInterface
	{
		void Provision(ref Hashtable ht);
		void Destroy(ref Hashtable ht);
		void Start(ref Hashtable ht);
		void Stop(ref Hashtable ht);
		void SetPassword(ref Hashtable ht);
		void SetDBPermission(Hashtable ht);
	}


	/// <summary>
	/// Derives from MarshalByRefObject, so remoting callers in other app domains work on this
	/// instance by reference.
	/// </summary>
	public class MSDEServer: MarshalByRefObject,MSDERemoteInterface
	{

		public MSDEServer()
		{
		}

		/// <summary>
		/// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]" and
		/// null becomes "[]"; it is used where T-SQL cannot take a parameter.
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Doubles single quotes for use inside a '...' literal, so "O'Neil" becomes "O''Neil"; the
		/// caller adds the surrounding quotes.
		/// </summary>
		private static string QuoteLiteral(string value)
		{
			return (value ?? string.Empty).Replace("'", "''");
		}

		/// <summary>
		/// 'Provision' is responsible for run-time creation of database for organization 
		/// </summary>
		/// <param name="ht"></param>
		public void Provision(ref Hashtable ht)
		{
			string dbName=(string)(ht["SiteName"]);
			// For example, "shop.example.org" becomes "shop_example_org"; a missing SiteName
			// throws here, before the try block.
			dbName= dbName.Replace(".","_");
			string homedir=(string)(ht["homedir"]);
						
			string adminUserName=(string)(ht["AdminUserName"]);
			string adminPassword=(string)(ht["AdminUserPassword"]);
			string anonymousUserName=(string)(ht["AnonymousUserName"]);

			SqlConnection conn = null; 
			bool created = false;
			try 
			{
				// The folder must exist before CREATE DATABASE, because the data file is placed
				// inside it.
				if(!Directory.Exists(homedir+"\\mssql")) 
				{
					Directory.CreateDirectory(homedir+"\\mssql");
				}
				
				conn = new SqlConnection("Initial Catalog=master;Data Source=(local);Trusted_Connection=Yes");
				conn.Open();

				// With dbName "a_b" and homedir "D:\s", this gives CREATE DATABASE [a_b] ON (NAME
				// = 'a_b_db', FILENAME = 'D:\s\mssql\data.mdf').
				string sql="CREATE DATABASE " + QuoteIdentifier(dbName) + " ON (NAME = '" + QuoteLiteral(dbName) + "_db', FILENAME = '" + QuoteLiteral(homedir) + "\\mssql\\data.mdf')"; 	
				SqlCommand cmd = new SqlCommand(sql, conn); 
				cmd.ExecuteNonQuery(); 
				// The rollback drops the database only once this flag is set, so a failure here,
				// such as a name clash, never drops a database that existed before.
				created = true;
				

				// The following grants act on the current database, so the switch must come first;
				// sp_addlogin still creates a server-wide SQL login.
				conn.ChangeDatabase(dbName); 
				sql="EXEC sp_addlogin @login, @password"; 
				cmd=new SqlCommand(sql,conn); 
				cmd.Parameters.AddWithValue("@login", adminUserName);
				cmd.Parameters.AddWithValue("@password", adminPassword);
				cmd.ExecuteNonQuery(); 
				
				cmd=new SqlCommand("EXEC sp_grantdbaccess @login",conn); 
				cmd.Parameters.AddWithValue("@login", adminUserName);
				cmd.ExecuteNonQuery(); 
				// A GRANT target cannot be a parameter, so the name is bracket-quoted instead.
				cmd=new SqlCommand("GRANT ALL TO " + QuoteIdentifier(adminUserName), conn); 
				cmd.ExecuteNonQuery(); 
			
				// The anonymous user gets a Windows login through sp_grantlogin, not a SQL login
				// with a password.
				cmd=new SqlCommand("EXEC sp_grantlogin @login", conn); 
				cmd.Parameters.AddWithValue("@login", anonymousUserName);
				cmd.ExecuteNonQuery(); 
				cmd=new SqlCommand("EXEC sp_grantdbaccess @login", conn); 
				cmd.Parameters.AddWithValue("@login", anonymousUserName);
				cmd.ExecuteNonQuery(); 
				cmd=new SqlCommand("GRANT ALL TO " + QuoteIdentifier(anonymousUserName), conn); 
				cmd.ExecuteNonQuery(); 
				
			} 
			catch (Exception e) 
			{
				ActionLog.Info(e.Message); 
				try
				{
					// The rollback switches back to master before the drop, because the database
					// in use on this connection cannot be dropped. Cleanup errors are swallowed so
					// that the original exception is the one rethrown.
					if(created && conn!=null && conn.State==System.Data.ConnectionState.Open)
					{					
						conn.ChangeDatabase("master");
						SqlCommand cmd= new SqlCommand("DROP DATABASE "+QuoteIdentifier(dbName),conn);
						cmd.ExecuteNonQuery();
					}
					if(Directory.Exists(homedir+"\\mssql"))
						Directory.Delete(homedir+"\\mssql");
				}
				catch{}
                throw (e);
			}
			finally
			{
				if(conn!=null && conn.State==System.Data.ConnectionState.Open)
					conn.Close();
			}
		}

		/// <summary>
		/// 'Destroy' is responsible for run-time destruction of database for organization 
		/// </summary>
		/// <param name="ht"></param>
		public void Destroy(ref Hashtable ht)
		{
			string dbName=(string)(ht["SiteName"]);
			dbName = dbName.Replace(".","_");
			string homedir=(string)(ht["homedir"]);
			string adminName=(string)(ht["AdminUserName"]);
			string anonyName=(string)(ht["AnonymousUserName"]);
			SqlConnection conn = null; 
			SqlCommand cmd=null;

			try
			{
				conn = new SqlConnection("Initial Catalog=master;Data Source=(local);Trusted_Connection=Yes");
				conn.Open();
				DataSet ds = new DataSet();
				try
				{
					// Lists every session attached to the database and kills it, so the removal
					// below is not blocked; any failure in this step is ignored.
					SqlDataAdapter adapter = new  SqlDataAdapter("select spid from sysprocesses sproc, sysdatabases sdb where  sproc.dbid = sdb.dbid and sdb.name = @dbName",conn);
					adapter.SelectCommand.Parameters.AddWithValue("@dbName", dbName);
					adapter.Fill(ds);
					foreach(DataRow r in ds.Tables[0].Rows)
					{
						int spid=Convert.ToInt32(r["spid"]);
						cmd = new SqlCommand("KILL " + spid, conn);
						cmd.ExecuteNonQuery();					
					}
				}
				catch{}
			
				// The database goes first, then the admin SQL login, then the anonymous Windows
				// login, then the folder with all its contents. A failing step skips the ones
				// after it.
				cmd=new SqlCommand("EXEC sp_dbremove @dbName",conn); 
				cmd.Parameters.AddWithValue("@dbName", dbName);
				cmd.ExecuteNonQuery(); 
				cmd=new SqlCommand("EXEC sp_droplogin @login",conn); 
				cmd.Parameters.AddWithValue("@login", adminName);
				cmd.ExecuteNonQuery(); 
				cmd=new SqlCommand("EXEC sp_revokelogin @login",conn); 
				cmd.Parameters.AddWithValue("@login", anonyName);
				cmd.ExecuteNonQuery(); 	
				Directory.Delete(homedir+"\\mssql",true);
			} 
			catch (SqlException ex)
			{
				// Only SqlException is caught here and handed to a retry job; other errors, such
				// as a failed folder delete, reach the caller.
				ActionLog.Err(@"MSDE destroy failed: " + ex.Message);
				AddDeleteJob(dbName);
			}
			finally
			{
				if(conn!=null && conn.State==System.Data.ConnectionState.Open)
					conn.Close();
			}
		}


		/// <summary>
		/// Reverses Stop: it grants the anonymous Windows login back at server level, then grants
		/// all rights to the admin user inside the site database.
		/// </summary>
		public void Start(ref Hashtable ht)
		{
			string dbName=(string)(ht["SiteName"]);
			dbName= dbName.Replace(".","_");
			string adminUserName=(string)(ht["AdminUserName"]);
			string anonyUserName=(string)(ht["AnonymousUserName"]);
			string adminPassword=(string)(ht["AdminUserPassword"]);

			SqlConnection conn = null; 
			SqlCommand cmd = null; 
			try 
			{
				conn = new SqlConnection("Initial Catalog=master;Data Source=(local);Trusted_Connection=Yes");
				conn.Open();

				// This runs while still in master, before the switch to the site database.
				cmd=new SqlCommand("EXEC sp_grantlogin @login", conn); 
				cmd.Parameters.AddWithValue("@login", anonyUserName);
				cmd.ExecuteNonQuery(); 			

				conn.ChangeDatabase(dbName); 
				cmd=new SqlCommand("GRANT ALL TO " + QuoteIdentifier(adminUserName), conn); 
				cmd.ExecuteNonQuery(); 
			} 
			catch (Exception e) 
			{
				ActionLog.Info(e.Message); 
				throw (e);
			}
			finally
			{
				if(conn!=null && conn.State==System.Data.ConnectionState.Open)
					conn.Close();
			}
		}

		/// <summary>
		/// Denies the anonymous Windows login server-wide, then denies all rights to the admin user
		/// inside the site database; Start undoes both.
		/// </summary>
		public void Stop(ref Hashtable ht)
		{
			string dbName=(string)(ht["SiteName"]);
			dbName= dbName.Replace(".","_");
			string adminUserName=(string)(ht["AdminUserName"]);
			string anonyUserName=(string)(ht["AnonymousUserName"]);

			SqlConnection conn = null; 
			SqlCommand cmd = null; 
			try 
			{
				conn = new SqlConnection("Initial Catalog=master;Data Source=(local);Trusted_Connection=Yes");
				conn.Open();

				cmd=new SqlCommand("EXEC sp_denylogin @login", conn); 
				cmd.Parameters.AddWithValue("@login", anonyUserName);
				cmd.ExecuteNonQuery(); 	
			
				conn.ChangeDatabase(dbName); 
				cmd=new SqlCommand("DENY ALL TO " + QuoteIdentifier(adminUserName), conn); 
				cmd.ExecuteNonQuery(); 
			} 
			catch (Exception e) 
			{
				ActionLog.Info(e.Message); 
				throw (e);
			}
			finally
			{
				if(conn!=null && conn.State==System.Data.ConnectionState.Open)
					conn.Close();
			}

		}

		/// <summary>
		/// Changes only the admin login's server-level password; passing NULL as the old password
		/// to sp_password skips the old-password check. SiteName is read but not transformed here.
		/// </summary>
		public void SetPassword(ref Hashtable ht)
		{
			string dbName=(string)(ht["SiteName"]);
			string adminUserName=(string)(ht["AdminUserName"]);
			string adminPassword=(string)(ht["AdminUserPassword"]);

			SqlConnection conn = null; 
			SqlCommand cmd = null; 
			try 
			{
				conn = new SqlConnection("Initial Catalog=master;Data Source=(local);Trusted_Connection=Yes");
				conn.Open();

				cmd=new SqlCommand("EXEC sp_password NULL, @password, @login",conn); 
				cmd.Parameters.AddWithValue("@password", adminPassword);
				cmd.Parameters.AddWithValue("@login", adminUserName);
                cmd.ExecuteNonQuery();
			} 
			catch (Exception e) 
			{
				ActionLog.Warn(e.Message); 
				throw(e);
			}
			finally
			{
				if(conn!=null && conn.State==System.Data.ConnectionState.Open)
					conn.Close();
			}
		}


		/// <summary>
		/// Registers a SQL Agent job in msdb, named after the database, that retries the removal.
		/// It is used when Destroy cannot remove the database directly.
		/// </summary>
		private void AddDeleteJob(string dbname)
		{
			try
			{	
				SqlConnection conn = new SqlConnection("Initial Catalog=msdb;Data Source=(local);Trusted_Connection=Yes");
				conn.Open();

				SqlCommand cmd;

				// @delete_level = 1 makes the job delete itself after it succeeds, so the retries
				// stop once the database is gone.
				cmd=new SqlCommand("EXEC sp_add_job @job_name = @jobName,@enabled = 1,@description = @jobName,@delete_level = 1",conn);
				cmd.Parameters.AddWithValue("@jobName", dbname);
				cmd.ExecuteNonQuery();
                
                cmd=new SqlCommand("EXEC sp_add_jobstep @job_name = @jobName,@step_name = '1',@subsystem = 'TSQL',@command = @command,@retry_attempts = 1",conn);                
				cmd.Parameters.AddWithValue("@jobName", dbname);
				cmd.Parameters.AddWithValue("@command", "exec sp_dbremove " + QuoteIdentifier(dbname));
                cmd.ExecuteNonQuery();

				// freq_type 4 with interval 1 runs the job daily, and subday type 8 with interval
				// 1 repeats it every hour.
				cmd=new SqlCommand("EXEC sp_add_jobschedule @job_name = @jobName,@name = @jobName,@freq_type = 4,@freq_interval = 1,@freq_subday_type = 8,@freq_subday_interval = 1",conn);
				cmd.Parameters.AddWithValue("@jobName", dbname);
				cmd.ExecuteNonQuery();

				cmd=new SqlCommand("EXEC sp_add_jobserver @job_name = @jobName,@server_name = '(local)'",conn);
				cmd.Parameters.AddWithValue("@jobName", dbname);
				cmd.ExecuteNonQuery();
				
				// Starts the job at once rather than waiting for the first scheduled run.
				cmd=new SqlCommand("EXEC sp_start_job @job_name = @jobName", conn);
				cmd.Parameters.AddWithValue("@jobName", dbname);
				cmd.ExecuteNonQuery();

			}
			catch(Exception e)
			{
				// Failures are only logged, so Destroy returns normally even if no retry job was
				// created.
				ActionLog.Err("AddDeleteJob failed : "+e.Message);
			}
		}

		

		/// <summary>
		/// Resets the site users' rights inside the existing database. Unlike the other methods, it
		/// logs errors without rethrowing them.
		/// </summary>
		public void SetDBPermission(Hashtable ht)
		{
			string siteName=(string)(ht["SiteName"]);
			string dbName= siteName.Replace(".","_");
			string homedir=(string)(ht["homedir"]);
			string adminUserName=(string)(ht["AdminUserName"]);
			string adminPassword=(string)(ht["AdminUserPassword"]);
			string anonymousUserName=(string)(ht["AnonymousUserName"]);

			SqlConnection conn = null; 
			try 
			{
				// The builder escapes the database name inside the connection string, and the
				// connection opens directly in the site database.
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder("Data Source=(local);Trusted_Connection=Yes");
				builder.InitialCatalog = dbName;
				conn = new SqlConnection(builder.ConnectionString);
				conn.Open();

				// Revoking and then re-granting database access rebuilds the admin user's mapping
				// before the rights are granted again.
				SqlCommand cmd=new SqlCommand("EXEC sp_revokedbaccess @login",conn); 
				cmd.Parameters.AddWithValue("@login", adminUserName);
				cmd.ExecuteNonQuery();
				
				cmd=new SqlCommand("EXEC sp_grantdbaccess @login",conn); 
				cmd.Parameters.AddWithValue("@login", adminUserName);
				cmd.ExecuteNonQuery(); 
				cmd=new SqlCommand("GRANT ALL TO " + QuoteIdentifier(adminUserName), conn); 
				cmd.ExecuteNonQuery(); 
			
				cmd=new SqlCommand("EXEC sp_grantlogin @login", conn); 
				cmd.Parameters.AddWithValue("@login", anonymousUserName);
                cmd.ExecuteNonQuery();
				cmd=new SqlCommand("EXEC sp_grantdbaccess @login", conn); 
				cmd.Parameters.AddWithValue("@login", anonymousUserName);
				cmd.ExecuteNonQuery(); 
				cmd=new SqlCommand("GRANT ALL TO " + QuoteIdentifier(anonymousUserName), conn); 
				cmd.ExecuteNonQuery(); 
				
			} 
			catch (Exception e) 
			{
				ActionLog.Info(e.Message); 
			}
			finally
			{
				conn.Close(); 
			}
		}
	}
}
