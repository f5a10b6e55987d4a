/*
 * Installs a SQL Server database through the .NET installer framework. MainInstaller is the only
 * class marked for discovery by the install tool; it checks for the "sqlserver" and "scriptpath"
 * parameters and runs IgniteDBInstaller as its child. The database installer stores those two
 * values in the saved state before Install and reads them back before Rollback and Uninstall.
 * Install starts the MSSQLSERVER service if needed, lets the subclass list its script files, and
 * runs each file batch by batch over one trusted connection. It then inserts rows read from
 * igniteServices.xml, and a saved-state flag tells Rollback whether to drop the table.
 */
using System;
using System.ComponentModel;
using System.Data.Sql;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Xml;

namespace Minonex.Service.Ignite.PEInstaller
{
    [ RunInstaller( false ) ]
    public class DBInstaller : Installer
    {
        /// <summary>
        /// Each handler fires inside the matching base Installer call, so the base.Install,
        /// base.Rollback or base.Uninstall call decides when the two values are saved or restored.
        /// </summary>
        public DBInstaller()
        {
            SQLCmdFiles = new ArrayList();
            BeforeInstall += new InstallEventHandler( SetDBServer );
            BeforeRollback += new InstallEventHandler( GetDBServer );
            BeforeUninstall += new InstallEventHandler( GetDBServer );
        }

        #region powerEdge ...
        /// <summary>
        /// Reading the properties here pulls the values from the command-line parameters if nothing
        /// has been set yet, so the saved state holds what this install actually used.
        /// </summary>
        protected void SetDBServer( object sender, InstallEventArgs args )
        {
            args.SavedState[ "scriptpath" ] = ScriptPath;
            args.SavedState[ "sqlserver" ] = DBServer;
        }

        /// <summary>
        /// A missing key gives null through "as", and a null field makes the property getters fall
        /// back to the current command-line parameters.
        /// </summary>
        protected void GetDBServer( object sender, InstallEventArgs args )
        {
            ScriptPath = args.SavedState[ "scriptpath" ] as string;
            DBServer = args.SavedState[ "sqlserver" ] as string;
        }

        #endregion

        /// <summary>
        /// The order matters: base.Install saves the server and path first, the service must be
        /// running before the connection opens, and PrepareForInstall must fill SQLCmdFiles before
        /// the script loop reads it.
        /// </summary>
        public override void Install( IDictionary stateSaver )
        {
            Context.LogMessage( "DBInstaller::Install starts" );
            base.Install( stateSaver );

            EnsureDBServiceIsRunning();
            PrepareForInstall( stateSaver );

            try
            {
                // Trusted_Connection logs in with the Windows account running the installer, and
                // no database is named, so each script must select its own database.
                String strConn = String.Format( "Connect Timeout=30;Data Source={0};Trusted_Connection=Yes",
                    DBServer );

                using( SqlConnection conn = new SqlConnection( strConn ) )
                {
                    conn.Open();

                    // Files are resolved against ScriptPath and run in the order PrepareForInstall
                    // added them.
                    foreach( string SQLCmdFile in SQLCmdFiles )
                    {
                        string fileName = System.IO.Path.Combine( ScriptPath, SQLCmdFile );
                        ExecuteSQLCmdFile( conn, fileName );
                    }

                    // Runs on the same open connection, after every script has finished.
                    PostInstallSQL( stateSaver, conn );

                    conn.Close();
                }
            }
            catch( Exception e )
            {
                // DBName is only set by subclasses, so in the base class it formats as empty.
                String msg = String.Format( "Failed to install database {0} on server {1}",
                    DBName, DBServer );

                Context.LogMessage( String.Format( "DBInstaller::Install error: {0}", msg ) );

                throw new InstallException( msg, e ); ;
            }

            Context.LogMessage( "DBInstaller::Install ends" );
        }

        /// <summary>
        /// Lazily loaded from the "scriptpath" parameter on first read, unless GetDBServer has
        /// already set it from saved state.
        /// </summary>
        protected string ScriptPath
        {
            get
            {
                if( _scriptpath == null )
                {
                    _scriptpath = Context.Parameters[ "scriptpath" ];
                }

                return _scriptpath;
            }
            set
            {
                _scriptpath = value;
            }
        }

        protected string DBServer
        {
            get
            {
                if( _dbserver == null )
                {
                    _dbserver = Context.Parameters[ "sqlserver" ];
                }

                return _dbserver;
            }
            set
            {
                _dbserver = value;
            }
        }

        /// <summary>
        /// Hook for subclasses to add script file names before the scripts run; the default adds
        /// none.
        /// </summary>
        protected virtual void PrepareForInstall( IDictionary stateSaver )
        { }

        /// <summary>
        /// Hook for extra work on the open connection after all scripts have run; the default does
        /// nothing.
        /// </summary>
        protected virtual void PostInstallSQL( IDictionary stateSaver, SqlConnection sqlconn )
        { }

        /// <summary>
        /// Only the default instance's service name is checked; a stopped service gets up to 30
        /// seconds to reach Running.
        /// </summary>
        protected void EnsureDBServiceIsRunning()
        {
            ServiceController svc = new ServiceController( "MSSQLSERVER" );

            if( svc.Status != ServiceControllerStatus.Running )
            {
                svc.Start();

                svc.WaitForStatus( ServiceControllerStatus.Running, new TimeSpan( 0, 0, 0, 30 ) );
                if( svc.Status != ServiceControllerStatus.Running )
                {
                    throw new InstallException( String.Format( "Could not start service {0}", svc.ServiceName ) );
                }
            }
        }

        protected virtual void ExecuteSQLCmdFile( SqlConnection dbconn, string fileName )
        {
            try
            {
                using( StreamReader sr = new StreamReader( fileName ) )
                {
                    String allText = sr.ReadToEnd();
                    // should be case insensitive...
                    Regex regex = new Regex( @"^go\b", RegexOptions.Multiline | RegexOptions.IgnoreCase );
                    string[] sqlBatches = regex.Split( allText );

                    foreach( string sqlBatch in sqlBatches )
                    {
                        // Consecutive or trailing GO lines leave whitespace-only pieces, which are
                        // skipped here.
                        string script = sqlBatch.Trim();
                        if( script == String.Empty )
                        {
                            continue;
                        }

                        SqlCommand cmd = new SqlCommand( script, dbconn );
                        try
                        {
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                        catch( Exception cmdExc )
                        {
                            throw cmdExc;
                        }
                    }
                }
            }
            catch( Exception e )
            {
                // Wraps failures from both reading the file and running any batch, naming the file
                // that failed.
                throw new InstallException( String.Format( "Failed to execute db file: {0}", fileName ), e );
            }
        }


        /// <summary>
        /// Relative script file names, appended by PrepareForInstall and joined with ScriptPath in
        /// Install.
        /// </summary>
        protected IList SQLCmdFiles;

        private string _scriptpath;
        protected string DBName;
        private string _dbserver;
    }

    [ RunInstaller( false ) ]
    public class IgniteDBInstaller : DBInstaller
    {
        public IgniteDBInstaller()
        {
            // Used by Rollback's "use" statement and as the database part of the table name in
            // AddService.
            DBName = "Minonex_WVH_Configuration";
        }

        protected override void PrepareForInstall( IDictionary stateSaver )
        {
            SQLCmdFiles.Add( "ignite.sql" );
        }

        public override void Install( IDictionary stateSaver )
        {
            // Becomes true only if base.Install returns without throwing, so Rollback drops the
            // table only after a complete install.
            stateSaver[ "DBTableCreated" ] = false;
            base.Install( stateSaver );
            stateSaver[ "DBTableCreated" ] = true;
        }

        public override void Rollback( IDictionary savedState )
        {
            // base.Rollback raises BeforeRollback, which restores DBServer from the saved state
            // before the connection string below is built.
            base.Rollback( savedState );

            if( (bool)savedState[ "DBTableCreated" ] )
            {
                EnsureDBServiceIsRunning();

                String strConn = String.Format( "Connect Timeout=90;Data Source={0};Trusted_Connection=Yes",
                    DBServer );

                using( SqlConnection conn = new SqlConnection( strConn ) )
                {
                    conn.Open();

                    SqlCommand
                        useCmd = new SqlCommand( "use " + DBName, conn );

                    // Switches this connection to the target database so that the unqualified
                    // dbo.IgniteType in the DROP statement resolves there.
                    useCmd.ExecuteNonQuery();

                    string stmt = String.Format(
                        "DROP TABLE dbo.IgniteType"
                    );

                    SqlCommand cmd = new SqlCommand( stmt, conn );
                    cmd.ExecuteNonQuery();

                    conn.Close();
                }
            }
        }

        protected override void PostInstallSQL( IDictionary stateSaver, SqlConnection sqlconn )
        {
            string servicelistoverridefile = System.IO.Path.Combine( ScriptPath,
                "igniteServices.xml" );

            XmlDocument serviceListOverrideXml = new XmlDocument();

            serviceListOverrideXml.Load( servicelistoverridefile );
            XmlElement root = serviceListOverrideXml.DocumentElement;
            // Only direct "Service" children of the root element are read. Each must contain
            // AspID, Caption, Title, Description and Category elements; a missing one makes the
            // indexer return null, and the resulting exception is wrapped by Install's catch.
            XmlNodeList servicelist = root.SelectNodes( "Service" );

            foreach( XmlNode service in servicelist )
            {
                string AspID = service[ "AspID" ].InnerText;
                string Caption = service[ "Caption" ].InnerText;
                string Title = service[ "Title" ].InnerText;
                string Desc = service[ "Description" ].InnerText;
                string Category = service[ "Category" ].InnerText;

                AddService( sqlconn, AspID, Caption, Title, Desc, Category );
            }
        }

        private void AddService( SqlConnection sqlconn,
            string AspID, string Caption, string Title, string Desc, string Category )
        {
            // The three-part name targets the right database whatever database the connection is
            // currently using.
            string TABLE_NAME = string.Format( @"[{0}].[dbo].[IgniteType]", DBName );
            string attributes =
                "[AspID], [Caption], [Title], [Description], [Category]";

            string values =
                "@AspID, @Caption, @Title, @Description, @Category";

            string insertCommand = String.Format( "INSERT INTO {0} ( {1} ) VALUES ( {2} )",
                TABLE_NAME, attributes, values );

            SqlCommand insertCmd = new SqlCommand( insertCommand, sqlconn );
            // Values go in as parameters, so quotes or brackets in the XML text cannot change the
            // statement.
            insertCmd.Parameters.AddWithValue( "@AspID", AspID );
            insertCmd.Parameters.AddWithValue( "@Caption", Caption );
            insertCmd.Parameters.AddWithValue( "@Title", Title );
            insertCmd.Parameters.AddWithValue( "@Description", Desc );
            insertCmd.Parameters.AddWithValue( "@Category", Category );
            insertCmd.ExecuteNonQuery();
        }
    }

    public class IgniteServiceInstaller : Installer
    {
        public IgniteServiceInstaller()
        { }
    }

    /// <summary>
    /// Only this class is picked up by the install tool; the others run only when added to its
    /// Installers collection.
    /// </summary>
    [ RunInstaller( true ) ]
    public class MainInstaller : Installer
    {
        public MainInstaller()
        {
            Installers.Add( new IgniteDBInstaller() );
            // BeforeInstall is raised before the child installers run, so a missing parameter
            // stops the install before any database work starts.
            BeforeInstall += new InstallEventHandler( CheckParameters );
        }

        /// <summary>
        /// Only checks that the keys are present; an empty value still passes.
        /// </summary>
        protected void CheckParameters( object sender, InstallEventArgs args )
        {
            if( Context.Parameters == null )
            {
                throw new InstallException( "Missing parameters 'sqlserver' and 'scriptpath'" );
            }

            if( !Context.Parameters.ContainsKey( "sqlserver" ) )
            {
                throw new InstallException( "Missing parameter 'sqlserver'" );
            }

            if( !Context.Parameters.ContainsKey( "scriptpath" ) )
            {
                throw new InstallException( "Missing parameter 'scriptpath'" );
            }
        }
    }
}
