namespace Minonex.Setup.CommonPEInstallClasses
{
    #region Imports
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.Data.SqlClient;
    using System.IO;
    using System.ServiceProcess;
    using System.Text.RegularExpressions;
    using LanmeFen.Backend;
    using LanmeFen.DataBase;
    using LanmeFen.WVH;
    using Minonex.WVH;
    #endregion

    /// <summary>
    /// Base class for installing a database.
    /// </summary>
    [RunInstaller(false)]

    public class DBInstaller : Installer
    {
        /// <summary>
        /// The list of file names for schema definition and initial data.
        /// </summary>
        protected IList SQLCmdFiles;

        //
        // Private Data Members.
        private string _scriptpath;

        /// <summary>
        /// The name for the database.
        /// </summary>
        protected string DBName;

        private string _dbserver;
        private string _customeremail;

        /// <summary>
        /// Constructor
        /// </summary>
        public DBInstaller()
        {
            this.SQLCmdFiles = new ArrayList();
            // BeforeInstall records the parameters in saved state, and rollback and uninstall
            // restore them so they use the same server, path and email as the install did.
            this.BeforeInstall += new InstallEventHandler(SetDBServer);
            this.BeforeRollback += new InstallEventHandler(GetDBServer);
            this.BeforeUninstall += new InstallEventHandler(GetDBServer);
        }
        /// <summary>
        /// Save the database server.
        /// </summary>
        /// <param name="sender">n/a</param>
        /// <param name="args">n/a</param>
        protected void SetDBServer(object sender,
                                   InstallEventArgs args)
        {
            args.SavedState["scriptpath"] = ScriptPath;
            args.SavedState["sqlserver"] = DBServer;
            args.SavedState["customeremail"] = CustomerEmail;
        }
        /// <summary>
        /// Retrieve the DB server.
        /// </summary>
        /// <param name="sender">n/a</param>
        /// <param name="args">n/a</param>
        protected void GetDBServer(object sender,
                                   InstallEventArgs args)
        {
            // A missing key gives null here, and null makes the property getter fall back to
            // Context.Parameters on its next read.
            ScriptPath = args.SavedState["scriptpath"] as string;
            DBServer   = args.SavedState["sqlserver"] as string;
            CustomerEmail = args.SavedState["customeremail"] as string;
        }

        /// <summary>
        /// The overriden default install method.
        /// </summary>
        /// <param name="stateSaver">state</param>
        public override void Install(IDictionary stateSaver)
        {
            Context.LogMessage("DBInstaller::Install starts");

            base.Install(stateSaver);

            // Starts as false so that Rollback never drops a database that Install found already
            // present and left alone.
            stateSaver["DBCreated"] =  false;
            EnsureDBServiceIsRunning();

            if (CheckIfDBExists())
            {
                Context.LogMessage("PEInstaller::Database already exists, skipping installation."); 
                return;
            }

            // Runs only after the existence check, so derived classes fill SQLCmdFiles only when
            // the database is really going to be created.
            PrepareForInstall(stateSaver);

            try
            {
                // We will become Database Admin to install database.
                string connString = String.Format("Connect Timeout=90;Data Source={0};" +
                                                  "Trusted_Connection=Yes",
                                                  DBServer);

                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Set before Open and before any script runs, so a failure partway through
                    // still makes Rollback drop the partly built database.
                    stateSaver["DBCreated"] = true;
                    conn.Open();

                    // Files run in list order on one connection, so later scripts can rely on
                    // objects made by earlier ones.
                    foreach(string sqlCmdFile in SQLCmdFiles)
                    {
                        // Each name is relative to ScriptPath; Path.Combine returns sqlCmdFile
                        // unchanged when it is already rooted.
                        string fileName = Path.Combine(ScriptPath, sqlCmdFile);
                        ExecuteSQLCmdFile(conn, fileName);
                    }

                    DBManager dbconn = new DBManager(DBServer, DBName, conn);
                    try {
                        PostInstallSQL(stateSaver, dbconn);
                    }
                    finally {
                        if (dbconn != null) ((IDisposable)dbconn).Dispose();
                    }

                    conn.Close();
                }
            }
            catch(Exception e)
            {
                string errMsg = string.Format("Failed to install database {0} on server {1}",
                                              DBName, DBServer);
                Context.LogMessage(string.Format("DBInstaller::Install error: {0}",
                                                        errMsg));
                // Any failure becomes an InstallException carrying the database and server names,
                // and the original error is kept as the inner exception.
                throw new InstallException(errMsg, e);
            }

            Context.LogMessage("DBInstaller::Install ends");
        }

        /// <summary>
        /// This is override by derived classes so they can fill in SQLCmdFiles.
        /// </summary>
        /// <param name="stateSaver">State of the machine before prepare for install.</param>
        protected virtual void PrepareForInstall(IDictionary stateSaver)
        {
        }

        /// <summary>
        /// This is override by derived classes to perform post installation action.
        /// </summary>
        /// <param name="stateSaver">State of the machine before prepare for install.</param>
        /// <param name="dbconn">An active database connection.</param>
        protected virtual void PostInstallSQL(IDictionary stateSaver, DBManager dbconn)
        {
        }

        /// <summary>
        /// Rollback the installation.
        /// </summary>
        /// <param name="savedState">n/a.</param>
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);

            if (((bool)savedState["DBCreated"]) == true)
            {
                DropDatabase();
            }
        }

        /// <summary>
        /// Drop the database.
        /// </summary>
        public virtual void DropDatabase()
        {
            EnsureDBServiceIsRunning();

            // We will become Database Admin to drop database.
            string connString = String.Format("Connect Timeout=90;Data Source={0};" +
                                              "Trusted_Connection=Yes",
                                              DBServer);

            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                string cmdString = String.Format("DROP DATABASE {0}", DBName);
                SqlCommand cmd = new SqlCommand(cmdString, conn);
                cmd.ExecuteNonQuery();

                conn.Close();
            }
        }

        /// <summary>
        /// Uninstall the database.
        /// </summary>
        /// <param name="savedState">n/a</param>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            // The database is dropped whatever Install did, even when Install found it already
            // present and skipped creation.
            this.DropDatabase();
            PostUnInstall(savedState);
        }

        /// <summary>
        /// Perform post uninstall actions.
        /// </summary>
        /// <param name="savedState">n/a</param>
        protected virtual void PostUnInstall(IDictionary savedState)
        {
        }

        /// <summary>
        /// Run vb scripts.
        /// </summary>
        /// <param name="scriptName">The vb script to run.</param>
        /// <param name="args">command-line arguments to the script.</param>
        /// <param name="timeout">Time to wait in seconds.</param>
        /// <returns></returns>
        protected static string RunVBScript(string scriptName, 
                                            string args, 
                                            int timeout)

        {
            string exePath = Environment.GetEnvironmentVariable("windir") + "\\System32\\cscript.exe";
            // The script path is quoted so that a path with spaces reaches cscript as one
            // argument.
            string cmdLine = string.Format("\"{0}\" {1}", scriptName, args);
            // The timeout is given in seconds and Util.Run gets milliseconds: 30 becomes 30000.
            string output = Util.Run(exePath, cmdLine, timeout * 1000);
            return output;
        }

        /// <summary>
        /// The script path.
        /// </summary>
        protected string ScriptPath
        {
            get
            {
                // Only the first read consults Context.Parameters; a value set through the setter
                // wins over the parameter.
                if (_scriptpath == null)
                {
                    _scriptpath = (String)Context.Parameters["scriptpath"];
                }
                return _scriptpath;
            }
            set
            {
                _scriptpath = value;
            }
        }
        /// <summary>
        /// The database server name.
        /// </summary>
        protected string DBServer
        {
            get
            {
                if (_dbserver == null)
                {
                    _dbserver = (String)Context.Parameters["sqlserver"];
                }
                return _dbserver;
            }
            set
            {
                _dbserver = value;
            }
        }

        /// <summary>
        /// The email address used to create configuration database.
        /// </summary>
        protected string CustomerEmail
        {
            get
            {
                if (_customeremail == null)
                {
                    _customeremail = (String)Context.Parameters["customeremail"];
                }
                return _customeremail;
            }
            set
            {
                _customeremail = value;
            }
        }

        /// <summary>
        /// CheckIfDBExists
        /// </summary>
        /// <returns>true if database already exists, otherwise, returns false</returns>
        public bool CheckIfDBExists()
        {
            try
            {
                using (DBManager dbconn = new DBManager(DBServer, DBName))
                {
                    dbconn.connect();

                    return true;
                }
            }
            catch
            {
                // Any failure to connect to the database itself falls back to the server catalog;
                // errors from that lookup propagate out of Install.
                return DBExistsOnServer();
            }
        }

        /// <summary>
        /// Look up the database in the server catalog; connection errors propagate.
        /// </summary>
        /// <returns>true if the server lists the database, otherwise false</returns>
        private bool DBExistsOnServer()
        {
            string connString = String.Format("Connect Timeout=90;Data Source={0};" +
                                              "Trusted_Connection=Yes",
                                              DBServer);

            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                // The name is passed as a parameter, so it is matched literally and not parsed as
                // SQL.
                SqlCommand cmd = new SqlCommand("SELECT name FROM sysdatabases WHERE name = @name", conn);
                cmd.Parameters.AddWithValue("@name", DBName);
                return cmd.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Make sure DB service is running. 
        /// </summary>
        /// <exception cref="InstallException">If failed to start the service.</exception>
        protected void EnsureDBServiceIsRunning()
        {
            // Only the service named MSSQLSERVER is checked, whatever server DBServer names.
            ServiceController sc = new ServiceController("MSSQLSERVER");

            if (sc.Status != ServiceControllerStatus.Running)
            {
                sc.Start();

                // WaitForStatus throws if the service is not running within 30 seconds.
                sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 0, 30));

                if (sc.Status != ServiceControllerStatus.Running)
                {
                    throw new InstallException(string.Format("Could not start service {0}", sc.ServiceName));
                }
            }
        }
        
        /// <summary>
        /// Execute a SQLCMD text file.
        /// </summary>
        /// <param name="dbconn">A connection to SQL.</param>
        /// <param name="fileName">The name of the file to be run.</param>
        /// <exception cref="InstallException">If we failed to install the .DDL file.</exception>
        protected virtual void ExecuteSQLCmdFile(SqlConnection dbconn, string fileName)
        {
            try
            {
                using (StreamReader DDlFile = new StreamReader(fileName))
                {
                    string fileContents = DDlFile.ReadToEnd();
             
                    // Chop into GO-seperated strings.
                    Regex regex = new Regex(@"^go\b",
                                            RegexOptions.Multiline | 
                                            RegexOptions.IgnoreCase);

                    string[] SQLCmdStrings = regex.Split(fileContents);

                    foreach(string unTrimmedSQLCmd in SQLCmdStrings)
                    {
                        string SQLCmd = unTrimmedSQLCmd.Trim();

                        // Blank pieces, such as the text after a trailing GO, are skipped.
                        if (SQLCmd == string.Empty) continue;

                        SqlCommand cmd = new SqlCommand(SQLCmd, dbconn);

                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception e)
                        {
                            throw e;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Read and execution errors alike are reported with the file name.
                throw new InstallException(string.Format("Failed to execute db file: {0}", fileName), e);
            }
        }
    } // end class DBInstaller
}
