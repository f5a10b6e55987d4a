/*
 * Defines constants that identify the powertools service component, and the PowerTool class, which
 * gathers one site's hosting details and one tool instance's settings and runs action lists
 * against them. The constructor reads the WebHosting service for the home directory, IIS site
 * index and site URL, and derives the database user and anonymous user names. The three-argument
 * constructor builds on those values to fill empty url_loc, install_loc and inst_description
 * entries in the caller's dictionary. Actions receive the PowerTool itself, so they read its
 * public fields and dictionary.
 */
using System;
using System.Collections;

using LanmeFen.Backend;
using Minonex.WVH;
using Minonex.Services.MySQL.backend;

namespace Minonex.Services.PowerTools
{
    public class QuotaGroupID
    {
        public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
    }
    public class PTConstants
    {
        public static string ComponentName { get { return "powertools"; } }
        public static string ComponentVersion { get { return "1.0.0"; } }
        public static string DisplayName { get { return "Power Tools"; } }
        public static ServiceComponentID ServiceComponentID
        {
            // A new ServiceComponentID is built from the component name and version on every get.
            get { return new ServiceComponentID(ComponentName, ComponentVersion); }
        }
    }

    /// <summary>
    /// PowerTool object.  Encapsulates information pertaining to the user /
    /// site / instance installation and runs the Prepare / Finalize / Rollback
    /// state execution.
    /// </summary>
    public class PowerTool
    {
        protected SiteInfo site;
        protected PowerToolXMLData toolData;

        public PowerToolOptionCollection options;
        protected IDictionary instanceData;
        private string sitename;

        private string homedir;
        public int siteIndex;
        public string siteURL;
        public string archiveSrcPath;

        protected string anonUser;
        public string toolName;
        public string toolVersion;
        public string archiveTarget;
        public string toolPath;

        public string dbuser;

        public PowerTool(SiteInfo site, PowerToolXMLData data)
        {
            this.site = site;
            this.toolData = data;

            this.options = data.Options;
            this.sitename = site.Site.Name;

            this.dbuser = MySQLBackendLib.GetDBUserNameFromSiteUserName(site.Site.AdminUserName);

            // Only the first service named WebHosting is used, and within it only the first w3svc
            // component. If neither is found, homedir, siteIndex and siteURL keep their defaults
            // of null and zero.
            foreach (VirtualServiceInfo virtualService in site.Services)
            {
                if (virtualService.Name == "WebHosting")
                {
                    this.homedir = (string)virtualService.VirtualService.config["homedir"];
                    foreach (VirtualServiceComponentData component in virtualService.VirtualServiceComponents)
                    {
                        if (component.Name == "w3svc")
                        {
                            this.siteIndex = (int)component.config["Index"];
                            this.siteURL = (string)component.config["URL"];
                            break;
                        }
                    }
                    break;
                }
            }

            this.anonUser = "W#" + site.Site.OUID.ID;

            this.toolName = data.Key.ShortName;
            this.toolVersion = data.Key.Version;

        }

        public PowerTool(SiteInfo site, PowerToolXMLData data, IDictionary instanceData)
            : this(site, data)
        {

            this.instanceData = instanceData;

            // For a tool named blog at version 1.0, this gives POWERTOOLROOT\blog\1.0.
            this.archiveSrcPath = PTManager.POWERTOOLROOT + @"\" + toolName + @"\" + toolVersion;

            // The keys url_loc, install_loc, url_path and archive_target must be present, because
            // a missing key yields null and ToString would throw. An empty url_loc is resolved
            // against siteURL with standard relative-URI rules, so a site URL ending in a slash
            // with url_path blog gets blog appended.
            if (instanceData["url_loc"].ToString().CompareTo("") == 0)
            {
                string url_path = instanceData["url_path"].ToString();
                Uri url = new Uri (new Uri (this.siteURL), url_path);
                instanceData["url_loc"] = url.AbsoluteUri;
            }

            // For homedir D:\h and url_path blog, install_loc becomes D:\h\Inetpub\wwwroot\blog.
            if (instanceData["install_loc"].ToString().CompareTo("") == 0)
                instanceData["install_loc"] = homedir + @"\Inetpub\wwwroot\" + instanceData["url_path"].ToString();

            // This check runs after url_loc has been filled, so the description falls back to a
            // non-empty location even when the caller left url_loc empty.
            if ((!instanceData.Contains("inst_description")) ||
                (instanceData["inst_description"].ToString().CompareTo("") == 0))
                instanceData["inst_description"] = instanceData["url_loc"].ToString();

            // These fields are read after the defaults above, so toolPath reflects any filled-in
            // install_loc.
            this.archiveTarget = instanceData["archive_target"].ToString();
            this.toolPath = instanceData["install_loc"].ToString();

        }

        public IDictionary InstanceData
        {
            get{ return this.instanceData; }
        }

        public string Homedir
        {
            get { return this.homedir; }
        }

        /// <summary>
        /// Executes the list of action sequentially and maintain information to roll back in the event of an error
        /// </summary>
        /// <param name="actions">List of actions to be performed</param>
        /// <param name="actionType">Type of the actions, i.e. the "Prepare" actions</param>
        /// <param name="rollbackOnError">True : If error occurs all prior transactions are rollback</param>
        /// <exception cref="System.Exception">In the event an error occurs while performing an action</exception>
        protected void ExecuteActions(ActionCollection actions, ActionType actionType, bool rollbackOnError)
        {
            // A stack makes rollback run in reverse order of execution.
            Stack executedActions = new Stack();
            ActionLog.Info("Executing " + actionType.ToString() + " actions of {0} {1}", toolName, toolVersion);
            
            try
            {
                foreach (IAction action in actions)
                {
                    ActionLog.Info("Executing {0}", action.GetType().Name);
                    if (rollbackOnError)
                    {
                        // Each action is pushed before Execute, so an action that throws partway
                        // through is rolled back as well.
                        executedActions.Push(action);
                    }
                    action.Execute(this);
                }
            }
            catch
            {
                // Rollback failures are swallowed so that every pushed action is still attempted.
                // The bare throw then rethrows the original exception. When rollbackOnError is
                // false the stack is empty, and the exception simply propagates.
                while (executedActions.Count > 0)
                {
                    try
                    {
                        IAction action = executedActions.Pop() as IAction;
                        action.Rollback(this);
                    }
                    catch
                    {
                    }
                }
                throw;
            }

        }

        public IDictionary GetInstance()
        {
            return this.InstanceData;
        }

        /// <summary>
        /// Builds a new dictionary holding every tool option's value keyed by name. The only
        /// special case is dbname when it is listed in common_options: its value comes from the
        /// site-derived prefix plus the option's default attribute.
        /// </summary>
        protected IDictionary DSPFillInstance(string[] common_options)
        {
            IDictionary dictInstance = new Hashtable();
            foreach (PowerToolOption option in this.toolData.Options)
            {
                if (IsIn(common_options, option.Name))
                {
                    switch (option.Name)
                    {
                        case "dbname":
                            // For site my.site.com with default wp, prefix is my_site_com___ and
                            // dbname becomes my_site_com___wp.
                            string prefix = DBMapSiteName2DBName(site.Site.Name);
                            string dbname = option["default"];
                            dictInstance["dbname"] = DBFindFreeDBName(prefix, dbname);
                            break;
                        default:
                            dictInstance[option.Name] = option.Value;
                            break;
                    }
                }
                else
                {
                    dictInstance[option.Name] = option.Value;
                }
            }
            return dictInstance;
        }

        /// <summary>
        /// Performs a linear, case-sensitive search.
        /// </summary>
        static bool IsIn(string[] array, string key)
        {
            foreach (string arrayKey in array)
                if (arrayKey == key)
                    return true;
            return false;
        }
        public static string DBMapSiteName2DBName(string sitename)
        {
            // Dots become underscores, and three underscores separate the result from the name
            // appended later.
            return sitename.Replace(".", "_") + "___";
        }

        public static string DBFindFreeDBName(string prefix, string dbname)
        {
            // Returns the plain concatenation, without checking whether the name is already taken.
            return prefix + dbname;
        }
    }
}
