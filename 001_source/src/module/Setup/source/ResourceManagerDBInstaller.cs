namespace Minonex.Setup.CommonPEInstallClasses
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using LanmeFen.DataBase;

    /// <summary>
    /// This class is for installing the Minonex_ResourceManager database.
    /// </summary>
    [RunInstaller(false)]
    public class ResourceManagerDBInstaller : DBInstaller
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ResourceManagerDBInstaller()
        {
            this.DBName = "Minonex_ResourceManager";
        }

        /// <summary>
        /// Use this to fill in SQLCmdFiles.
        /// </summary>
        /// <param name="stateSaver">State of the machine before prepare for install.</param>
        protected override void PrepareForInstall(IDictionary stateSaver)
        {
            this.SQLCmdFiles.Add("rm.DDL");
            this.SQLCmdFiles.Add("rm_init_data.sql");
            this.SQLCmdFiles.Add("rm_views.sql");
        }

        /// <summary>
        /// Use this to perform post installation client-side SQL.
        /// </summary>
        /// <param name="stateSaver">State of the machine before prepare for install.</param>
        /// <param name="dbconn">An active database connection.</param>
        protected override void PostInstallSQL(IDictionary stateSaver, DBManager dbconn)
        {
            string ComputerName = Environment.GetEnvironmentVariable("COMPUTERNAME");

            // add role
            AddRole(dbconn, ComputerName);
  
            // add pool
            AddPool(dbconn, "Base Pool", 1);

            // add resource
            this.AddResource(dbconn, "System Resource", 3, "5F671E64-B612-42a2-B573-76C96A0D45A1");

            // add quota
            this.AddQuota(dbconn, "5F671E64-B612-42a2-B573-76C96A0D45A1", "EE492E95-1EC9-4a90-8190-AD1069C303D1"  );
            this.AddQuota(dbconn, "5F671E64-B612-42a2-B573-76C96A0D45A1", "874F61AD-6CE0-4773-932D-01F50B0838BC"  );
        }

        #region Methods: Data Manipulation

        protected void AddRole(DBManager dbconn, string server)
        {
            Hashtable hash = new Hashtable();
            hash["Name"] = server;
            hash["RoleData"] = "";
            hash["RoleTypeId"] = 1;
            hash["ParentId"] = null;
            dbconn.insertAndReturn("Role",hash);
        }

        protected void AddPool(DBManager dbconn, string poolName, int roleID)
        {
            Hashtable hash = new Hashtable();
            hash["Name"] = poolName;
            hash["RoleId"] = roleID;
            hash["Description"] = poolName;
            hash["IsDefault"] = 1;
            dbconn.insertAndReturn("Pool",hash);
        }

        protected void AddResource(DBManager dbconn, string resourceName, int resourceTypeId, string quotaGroupId)
        {
            Hashtable hash = new Hashtable();
            hash["Name"] = resourceName;
            hash["ResourceTypeId"] = resourceTypeId;
            hash["QuotaGroupId"] = quotaGroupId;
            hash["PoolId"] = 1;
            dbconn.insertAndReturn("Resource",hash);
        }

        protected void AddQuota(DBManager dbconn, string quotaGroupId, string quotaTypeId)
        {
            Hashtable hash = new Hashtable();
            hash["QuotaGroupId"] = quotaGroupId;
            hash["QuotaTypeId"] = quotaTypeId;
            hash["ResourceId"] = 1;
            hash["IsFinite"] = 0;
            dbconn.insertAndReturn("Quota",hash);
        }

        #endregion //Methods: Data Manipulation
    } // end class ResourceManagerDBInstaller
}
