namespace Minonex.Setup.CommonPEInstallClasses
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.DirectoryServices;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using LanmeFen.Backend;
    using LanmeFen.DataBase;
    using LanmeFen.WVH;
    using Minonex.WVH;
    
    /// <summary>
    /// Installer class that installs Minonex_WVH_Configuration database.
    /// </summary>
    [RunInstaller(false)]
    public class ConfigurationDBInstaller : DBInstaller
    {
        /// <summary>
        /// The super user domain name.
        /// </summary>
        protected string Domain;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigurationDBInstaller(string domain)
        {
            this.DBName = "Minonex_WVH_Configuration";
            this.Domain = domain;
        }

        #region Overrides: class DBInstaller

        /// <summary>
        /// Use this to fill in SQLCmdFiles.
        /// </summary>
        /// <param name="stateSaver">State of the machine before prepare for install.</param>
        protected override void PrepareForInstall(IDictionary stateSaver)
        {
            this.SQLCmdFiles.Add("dbschema.DDL");
            this.SQLCmdFiles.Add("dbviews.sql");
            this.SQLCmdFiles.Add("templates_init_data.sql");
            this.SQLCmdFiles.Add("NightlyEmail.sql");
        }
        /// <summary>
        /// Perform post installation client-side SQL.
        /// </summary>
        /// <param name="stateSaver">State of the machine before prepare for install.</param>
        /// <param name="dbconn">An active database connection.</param>
        protected override void PostInstallSQL(IDictionary stateSaver, 
                                               DBManager dbconn)
        {
            int ouid = this.AddISPAccount(dbconn, this.Domain);
            AddAdminUser(dbconn, "" , ouid);
            AddEmailTemplatesForISP(dbconn, this.Domain, ouid);
            AddBrandingData(dbconn, ouid, ScriptPath);
            AddCronjobUser(dbconn, ouid);
        }

        #endregion //Overrides: class DBInstaller

        #region Methods: Database Manipulation

        /// <summary>
        /// Adds ISP account.
        /// </summary>
        /// <param name="dbconn">An active database connection.</param>
        /// <param name="domain">Domain of Account.</param>
        /// <returns>OUID</returns>
        protected int AddISPAccount(DBManager dbconn, string domain)
        {
            Hashtable hash = new Hashtable();
            hash["Type"]            = "ISP";
            hash["Name"]            = domain;
            hash["ShortName"]       = domain;
            hash["DisplayName"]     = "Admin";
            hash["ADPath"]          = "";
            hash["PlanName"]        = "";
            hash["ParentOUID"]      = null;
            hash["RoleID"]          = 1;
            hash["ContactName"]     = "";
            hash["ContactEmail"]    = this.CustomerEmail;
            hash["ContactPhone"]    = "";
            hash["SuspendCount"]    = 0;
            hash["EnableServices"]  = true;
            hash["AdministrativeAccess"] = true;
            hash["IsStrictlyCapacity"] = false;
            hash["EnableSubResellers"] = true;
            hash["EnableDNSAccess"] = true;
                
            return dbconn.insertAndReturn("OU", hash);
        }

        /// <summary>
        /// This is used to create super user ID to Database. Special care needs to be given to
        /// the admin username while creating it as in this function we are also handling
        /// the super user admin account creation, where the username is just "admin" rather than "admin@domainname"
        /// </summary>
        /// <param name="dbconn">Data base connection.</param>
        /// <param name="domain">Domain name</param>
        /// <param name="ouid">ouid</param>
        protected void AddAdminUser(DBManager dbconn, string domain, int ouid)
        {
            string username = "admin";

            if (domain != String.Empty)
            {
                username += "@" + domain;
            }

            Hashtable hash = new Hashtable();
            hash["OUID"] = ouid;
            hash["Role"] = 0;
            hash["UserName"] = username;
            hash["FullName"] = "Default Administrator";
            hash["Email"]    = this.CustomerEmail;
            hash["IsAdmin"]  = true;
            hash["IsPersistent"] = true;
            hash["Enabled"]  = true;

            dbconn.insertAndReturn("\"User\"", hash);
        }
        

        /// <summary>
        /// This is used to create default Email Templates Data at the time of creating the
        /// Admin configuration database.
        /// </summary>
        /// <param name="dbconn">data base connections.</param>
        /// <param name="domain">Domain name</param>
        /// <param name="ouid">OUID of ISP properties</param>
        protected void AddEmailTemplatesForISP(DBManager dbconn, string domain, int ouid)
        {
            SearchObject s1 = new SearchObject();
            s1.AddComparison("Type", "Reseller");
            Hashtable[] templates = (Hashtable[]) dbconn.select("TemplateType", s1);

            foreach (Hashtable template in templates)
            {
                Hashtable hash = new Hashtable();
                hash["OUID"] = ouid;
                hash["TemplateTypeID"] = (int)template["TemplateTypeID"];
                hash["Subject"] = template["Subject"] as string;
                hash["FromAddress"] = string.Format("admin@{0}", domain);
                hash["Data"] = template["Data"] as string;

                dbconn.insertAndReturn("EmailTemplate", hash);
            }
        }
        
        #endregion //Methods: Database manipulation

        #region Methods: Cronjob Account

        /// <summary>
        /// Adds the cronjob user name into database.
        /// </summary>
        /// <param name="dbconn">An active database connection.</param>
        /// <param name="ouid">The ouid of the ISP.</param>
        protected void AddCronjobUser(DBManager dbconn, int ouid)
        {
            string username = "cronjob";
            string password = GeneratePassword();
            string[] groups = new string[] {"AllISPUsersGroup"};
            
            bool status = this.AddCronjobUserToDB(dbconn, username, password, ouid);
            
            if (status)
            {
                DirectoryEntry deUser = this.AddUserToSystem(username, password, groups); 
                if (deUser == null)
                {
                    throw new InstallException("Failed to create cronjob user account");
                }
            }
        }

        /// <summary>
        /// Add cronjob user to database.
        /// </summary>
        /// <param name="username">The username to be added.</param>
        /// <param name="password">Users plain text password.</param>
        /// <param name="ouid">The OUID of the admin directory.</param>
        /// <returns>True if the user is successfully added else false</returns>
        protected bool AddCronjobUserToDB(DBManager dbconn, string username, string password, int ouid)
        {
            base.Context.LogMessage("CronjobAccount::AddUserToDB starts");
            string table = "\"User\"";
            Hashtable valuesHash = new Hashtable();
            valuesHash["UserName"] = username;
            valuesHash["OUID"] = ouid;
            valuesHash["Email"] = "";
            valuesHash["IsAdmin"] = true;
            valuesHash["IsPersistent"] = true;
            valuesHash["Role"] = 0;
            valuesHash["Enabled"] = true;

            // Store the password encrypted.
            valuesHash["EPassword"] = Util.SimpleEncrypt(password, Util.USERPWD_KEY);

            try
            {
                dbconn.insert(table, valuesHash) ;
            }
            catch (DBDuplicateKeyException)
            {
                return false;
            }

            base.Context.LogMessage("CronjobAccount::AddUserToDB ends");

            return true;
        }

        /// <summary>
        /// Generates a random alphanumeric password.
        /// </summary>
        /// <returns>A password of 24 characters.</returns>
        protected static string GeneratePassword()
        {
            int length = 24;
            char[] chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".ToCharArray();
            StringBuilder password = new StringBuilder(length);
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] buffer = new byte[1];
            int limit = chars.Length * (256 / chars.Length);

            while (password.Length < length)
            {
                rng.GetBytes(buffer);
                if (buffer[0] < limit)
                {
                    password.Append(chars[buffer[0] % chars.Length]);
                }
            }
            return password.ToString();
        }

        /// <summary>
        /// Add cronjob user to NT.        
        /// </summary>
        /// <param name="username">The username to be added.</param>
        /// <param name="password">Users plain text password.</param>
        /// <ensimcoding type="check">
        ///     groups should not be null.
        /// </ensimcoding>
        protected DirectoryEntry AddUserToSystem(string username, string password, string[] groups)
        {
            base.Context.LogMessage("CronjobAccount::AddUserToSystem starts");

            DirectoryEntry deUser = UserUtil.CreateUser(username, password, groups);

            base.Context.LogMessage("CronjobAccount::AddUserToSystem ends");

            return deUser;
        }
        
        /// <summary>
        /// Remove cronjob user from the system.
        /// </summary>
        /// <param name="username">The username.</param>
        protected void RemoveUserFromSystem(string username)
        {
            try
            {
                UserUtil.RemoveUser(username);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removed cronjob user.
        /// </summary>
        /// <param name="savedState">n/a</param>
        protected override void PostUnInstall(IDictionary savedState)
        {
            try
            {
                UserUtil.RemoveUser("cronjob");
            }
            catch (Exception e)
            {
                // Ignore errors to avoid causing uninstall failure
                string msg = e.Message;
            }
        }

        #endregion //Methods: Cronjob Account

        #region Methods: Branding Data Manipulation

        /// <summary>
        /// This is used to create Branding Data for the Default Admin
        /// </summary>
        /// <param name="dbconn">data base connections.</param>
        /// <param name="ouid">OUID of ISP</param>
        /// <param name="dir">The location of the branding data.</param> 
        protected void AddBrandingData(DBManager dbconn, 
                                       int ouid,
                                       string dir)
        {
            // setup the branding pairs.
            IDictionary brandingEntries = new ListDictionary();
            brandingEntries["ResellerCss"]          = "reseller_standard.css";
            brandingEntries["ResellerBanner"]       = "sdp_reselleradmin.gif";
            brandingEntries["ResellerLogo"]         = "sdp_reselleradmin_logo.gif";
            brandingEntries["OrganizationCss"]      = "site_standard.css";
            brandingEntries["OrganizationBanner"]   = "sdp_orgadmin.gif";
            brandingEntries["OrganizationLogo"]     = "sdp_orgadmin_logo.gif";
            brandingEntries["UserCss"]              = "user_standard.css";
            brandingEntries["UserBanner"]           = "sdp_useradmin.gif";
            brandingEntries["UserLogo"]             = "sdp_useradmin_logo.gif";

            IDictionaryEnumerator brandingEnumerator = brandingEntries.GetEnumerator();

            while (brandingEnumerator.MoveNext())
            {
                string brandingName = brandingEnumerator.Key as string;
                string filename     = brandingEnumerator.Value as string;

                string filePath     = Path.Combine(dir, filename);

                if (File.Exists(filePath) == false)
                {
                    throw new InstallException(
                            string.Format("Branding file {0} not found", 
                            filePath));
                }

                Hashtable hash      = new Hashtable();
                hash["Name"]        = brandingName;
                hash["Category"]    = "Branding";
                hash["OUID"]        = ouid;
                int ouconfigid      = dbconn.insertAndReturn("OUConfig", hash);

                byte[] blob     = readblobfile(filePath);
                SearchObject s1 = new SearchObject();
                s1.AddComparison("OUConfigID", ouconfigid);
                dbconn.insertLargeObject("OUConfig", s1, "Blob", blob);
            }

            Hashtable emailData = new Hashtable();
            emailData.Add("alerts", this.CustomerEmail);
            string emaildatastr = MinonexFormatter.Serialize(emailData);

            Hashtable emailhash         = new Hashtable();
            emailhash["Name"]           = "Settings";
            emailhash["Category"]       = "None";
            emailhash["Data"]           = emaildatastr;
            emailhash["OUID"]           = ouid;
            this.AddSettingsData(dbconn, ouid, emailhash); 
        }


        /// <summary>
        /// Adds the settings for alerts and CP Update.
        /// </summary>
        /// <param name="dbconn">An active database connection to add alert setting.</param>
        /// <param name="ouid">the ouid of the visible account.</param>
        /// <param name="emailData">Hashtable that has to be added as settings.</param>
        protected void AddSettingsData(DBManager dbconn, 
                                       int ouid,
                                       Hashtable emailData)
        {
            dbconn.insertAndReturn("OUConfig", emailData);
        }

        private static byte[] readblobfile(string filePath)
        {
            FileStream ifile = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            byte[] blob   = new byte[ifile.Length];
            ifile.Read(blob, 0, (int)ifile.Length);
            ifile.Close();
            return blob;
        }

        #endregion //Methods: Branding Data Manipulation
    } // end class ConfigurationDBInstaller 
}
