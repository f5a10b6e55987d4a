/*
 * Sets up and removes webalizer statistics for one site through a backend object that is created
 * in process in appliance mode and reached over .NET remoting otherwise. Provision creates a
 * reports folder and a webalizer folder under the imported home directory, adds an IIS virtual
 * directory named webalizer that points at the reports folder, and writes a placeholder index page
 * and a webalizer.conf. If a later step throws, it undoes the folders and the virtual directory.
 * Destroy removes the virtual directory and the webalizer folder and only logs failures. Online
 * methods return the report URL, the admin user name, and monthly and daily totals parsed from
 * files in the reports folder.
 */
using System;
using System.Collections;

using Minonex.DotNetExtensions;

using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH;
using Minonex.WVH.States;
using LanmeFen.WVH;
using LanmeFen.Backend;

using WebalizerBackend = Minonex.Services.Webalizer.Backend;
using WebalizerCommon = Minonex.Services.Webalizer.Common;

using SyteFen;
using System.IO;

namespace Minonex.Services.Webalizer.Backend
{
	public class WebalizerVirtualServiceComponent : VirtualServiceComponent
	{
		public WebalizerSvcConfig config = null;
		private SiteData site;
		/// <summary>
		/// Subfolder name used under the export and import data folder, and as the key for the
		/// reports folder in the directory map.
		/// </summary>
		private const string c_fs = "reports";
        private EDictionary vsconfig;
        private MinonexServiceBackend m_eblib_RemoteObject;
        string m_sitename;

		/// <summary>
		/// IIS site index; IISPath reads it to build the metabase path of the site root.
		/// </summary>
		[Import ("Index", PluginType.CYSERVICE, "w3svc")]
		private IntProperty IISIndex = null; 
		
		[Import ("IISLogDir", "w3svc")]
		private StringProperty IISLogDir = null;

		/// <summary>
		/// Home directory that roots every folder and file path below; it is read again on each
		/// property access.
		/// </summary>
		[Import ("homedir", PluginType.CYORG)]
		private StringProperty HomeDirectory = null;

		[Import ("SubDomainList", "w3svc")]
		private StringProperty SubDomainList = null;

        /// <summary>
        /// Site base URL that GetWebalizerUrl extends.
        /// </summary>
        [Import ("URL", "w3svc")]
		private StringProperty URL = null;

        public WebalizerVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs, SiteData site) : base(vscData, vs, site)
		{
			this.site = site;
            vsconfig = ((ConfigData)vs.Data).config;
            m_sitename = site.Name;
            // In appliance mode the backend runs in process; otherwise the proxy targets the
            // server named in Data.ServerName on port 19638, so every backend call below runs on
            // that server.
            if(Constants.APPLIANCE_MODE)
            {
                m_eblib_RemoteObject = new MinonexServiceBackend();
            }
            else
            {
                m_eblib_RemoteObject = (MinonexServiceBackend)  Activator.GetObject(typeof(ServiceBackendInterface),
                "tcp://" + Data.ServerName + ":19638/MinonexServiceBackend");
            }
		}

		public override void Provision()
		{
            ActionLog.Info("Provisioning webalizer for organization {0}", m_sitename);
			try
			{
				AddWebalizerOrg();
		
			}
			catch(Exception ex)
			{
                ActionLog.Err("webalizer provision action failed {0}", ex.Message);
                // Rethrows after logging so the caller sees the failure; AddWebalizerOrg has
                // already rolled back what it created.
                throw;
			}
		}

		public override void Destroy()
		{
			ActionLog.Info("Removing webalizer support for organization {0}", m_sitename);
			try
			{
				DelWebalizerOrg();
			}
			catch(Exception ex)
			{
				// Failures are only logged, so Destroy never reports an error to its caller.
				ActionLog.Warn("webalizer destroy action failed: {0}", ex.Message);
			}
		}

		public override void Export(string datafolderpath)
		{
			string path;

			try 
			{
				// Copies the reports folder into a "reports" subfolder; a data folder of D:\backup
				// gives D:\backup\reports. Import copies the same path back the other way.
				path = string.Format("{0}\\{1}", datafolderpath, c_fs);
				ActionLog.Info("Exporting webalizer reports from {0} to {1}", ReportsPath, path);
				m_eblib_RemoteObject.RecursiveDirectoryCopy(ReportsPath, path, null);
			}
			catch(Exception ex) 
			{
				ActionLog.Warn("Exporting webalizer reports failed: {0}", ex.Message);
			}
		}

		public override void Import(string datafolderpath)
		{
			string path;

			try 
			{
				path = string.Format("{0}\\{1}", datafolderpath, c_fs);
				ActionLog.Info("Importing webalizer reports from {0} to {1}", path, ReportsPath);
				m_eblib_RemoteObject.RecursiveDirectoryCopy(path, ReportsPath, null);
			}
			catch(Exception ex) 
			{
				ActionLog.Warn("Importing webalizer reports failed: {0}", ex.Message);
			}
		}

        [SvcMethod(UpdateMode.ONLINE)]
        public EDictionary GetWebalizerUrl()
		{
			// A site URL of U yields U/webalizer, the virtual directory created in
			// AddWebalizerOrg.
			string siteURL = URL.Invoke() + "/webalizer";
			Hashtable h = new Hashtable();
			h.Add("url", siteURL);
			return (EDictionary)h;

        }
        [SvcMethod(UpdateMode.ONLINE)]
        public EDictionary GetWebalizerUser()
		{
			string adminUser = "";
			// Appliance mode returns the stored name unchanged; otherwise the part before the
			// first '@' is joined to the organization key ID, so "admin@org" with ID 42 becomes
			// "admin@42". Substring requires the name to contain '@'.
			if(Constants.APPLIANCE_MODE)
			{
				adminUser = site.AdminUserName;
			}
			else
			{
				adminUser = site.AdminUserName.Substring(0, site.AdminUserName.IndexOf('@')) + "@" + ((Key)Data.OUID).ID.ToString();
			}
            Hashtable h = new Hashtable();
            h.Add("user", adminUser);
            return (EDictionary)h;

        }
        [SvcMethod(UpdateMode.ONLINE)]
		public EDictionary[] GetMonthlyTotals()
		{
			ArrayList list = new ArrayList();

			try 
			{
				// Each webalizer.hist line holds ten space-separated fields: month, year, hits,
				// files, sites, kbytes, first day, last day, pages, visits. A bad number or a
				// short line throws and is not caught here.
				StreamReader r = new StreamReader(WebalizerHistFilePath);
				try 
				{
					string line;
					while ((line = r.ReadLine()) != null) 
					{
						string[] values = line.Split(' ');
						EDictionary h = new EDictionary();
						h["Month"] = Convert.ToInt32(values[0]);
						h["Year"] = Convert.ToInt32(values[1]);
						h["Hits"] = Convert.ToUInt32(values[2]);
						h["Files"] = Convert.ToUInt32(values[3]);
						h["Sites"] = Convert.ToUInt32(values[4]);
						h["KBytes"] = Convert.ToDouble(values[5]);
						h["FirstDay"] = Convert.ToUInt32(values[6]);
						h["LastDay"] = Convert.ToUInt32(values[7]);
						h["Pages"] = Convert.ToUInt32(values[8]);
						h["Visits"] = Convert.ToUInt32(values[9]);
						list.Add(h);
					}
				}
				finally 
				{
					// Closing in finally releases the file even when a parse throws part-way.
					r.Close();
				}
			}
			catch (FileNotFoundException)
			{
			}

			// Reversed so that the file's last line comes first in the result.
			list.Reverse();
			return (EDictionary[])list.ToArray(typeof(EDictionary));
		}

		[SvcMethod(UpdateMode.ONLINE)]
		public EDictionary[] GetDailyTotals()
		{
			ArrayList list = new ArrayList();

			try 
			{
				StreamReader r = new StreamReader(WebalizerStateFilePath);
				// Only the first 36 lines are kept: the header lines plus up to 31 daily rows
				// starting at index 5, so index 35 is the highest a 31-day month reads.
				string[] lines = new string[36];
				try 
				{
					string line;
					int count = 0;
					while ((line = r.ReadLine()) != null) 
					{
						lines[count++] = line;
						if (count == lines.Length)
							break;
					}
				}
				finally 
				{
					r.Close();
				}
				// Line index 1 holds year, month and the number of days recorded.
				string[] values = lines[1].Split(' ');
				int year = Convert.ToInt32(values[0]);
				int month = Convert.ToInt32(values[1]);
				int days = Convert.ToInt32(values[2]);
				for (int i = 0; i < days; i++) {
					EDictionary h = new EDictionary();
					h["Year"] = year;
					h["Month"] = month;
					h["Day"] = i + 1;
					values = lines[i + 5].Split(' ');
					h["Hits"] = Convert.ToUInt32(values[0]);
					h["Files"] = Convert.ToUInt32(values[1]);
					h["KBytes"] = Convert.ToDouble(values[2]);
					h["Sites"] = Convert.ToUInt32(values[3]);
					h["Pages"] = Convert.ToUInt32(values[4]);
					h["Visits"] = Convert.ToUInt32(values[5]);
					list.Add(h);
				}
			}
			catch (FileNotFoundException)
			{
			}

			// Reversed so that the latest day comes first.
			list.Reverse();
			return (EDictionary[])list.ToArray(typeof(EDictionary));
		}

		// Private Functions
		private void AddWebalizerOrg()
		{
			// The two flags record which steps succeeded, so the catch block undoes only those.
			bool folderscreated=false;
			bool iislinkcreated=false;
			// The same name-to-path map is passed to both CreateDirectories and DeleteDirectories,
			// so creation and rollback cover the same two folders.
			Hashtable FilestoCreate = new Hashtable(2);
			FilestoCreate.Add(c_fs, ReportsPath);
			FilestoCreate.Add("webalizer", WebalizerPath);

			try 
			{
                m_eblib_RemoteObject.CreateDirectories(FilestoCreate);
                
				folderscreated = true;
 
                // The virtual directory is created only after the folders exist, and its path is
                // then set to the reports folder.
                m_eblib_RemoteObject.CreateMetaObject(IISPath, "webalizer", "IIsWebVirtualDir");

				iislinkcreated = true;
                
                string metabasePath = IISPath + "/webalizer";

                m_eblib_RemoteObject.SetProperty(metabasePath, "path", (object)ReportsPath);

				// One-line placeholder written as index.html in the reports folder that the
				// virtual directory serves.
				string[] noreports = new string[1] {"No reports to display at this hour."};
                m_eblib_RemoteObject.CreateFile(WebalizerDefaultFilePath, noreports);        
 
				// The declared size 34 must equal the number of initializers, or the code does not
				// compile; adding or removing a setting means changing it.
				string[] conf = new string[34] {
									//Output Destination
													"OutputDir " + ReportsPath,
													"HostName  " + m_sitename,
													"HideReferrer  " + m_sitename,
									//Log file type
													"LogType       clf",
									//Enables Incremental mode
													"Incremental\tyes",
													"Incremental\tyes",

									//The below lines are used to omit the images from the page hits count
													"HideURL\t\t*.gif",
													"HideURL\t\t*.GIF",
													"HideURL\t\t*.jpg",
													"HideURL\t\t*.JPG",
													"HideURL\t\t*.png",
													"HideURL\t\t*.PNG",
													"HideURL\t\t*.ra",
									//Search engines and their query parameters
													"SearchEngine\tyahoo.com\tp=",
													"SearchEngine\taltavista.com\tq=",
													"SearchEngine\tgoogle.com\tq=",
													"SearchEngine\teureka.com\tq=",
													"SearchEngine\tlycos.com\tquery=",
													"SearchEngine\thotbot.com\tMT=",
													"SearchEngine\tmsn.com\t\tMT=",
													"SearchEngine\tinfoseek.com\tqt=",
													"SearchEngine\twebcrawler\tsearchText=",
													"SearchEngine\texcite\t\tsearch=",
													"SearchEngine\tnetscape.com\tsearch=",
													"SearchEngine\tmamma.com\tquery=",
													"SearchEngine\talltheweb.com\tquery=",
													"SearchEngine\tnorthernlight.com  qr=",
									//We want to any pages with specific extensions to be shown in reports
													"PageType\t    htm*",
													"PageType\t    shtm*",
													"PageType\t    cgi",
													"PageType\t    phtml",
													"PageType\t    php*",
													"PageType\t    pl",
													"ReallyQuiet\tno"};
               
				m_eblib_RemoteObject.CreateFile(WebalizerConfFilePath, conf);
			}
			catch(Exception ex) 
			{
				if (iislinkcreated == true) 
                {
                    m_eblib_RemoteObject.RemoveMetaObject(IISPath, "webalizer", "IIsWebVirtualDir");
                }
				if (folderscreated == true) 
				{
					m_eblib_RemoteObject.DeleteDirectories(FilestoCreate);
				}
				// Only the message is kept, so callers receive a plain Exception without the
				// original type or stack.
				throw new Exception(string.Format("Error : {0}", ex.Message));
			}
		}

		private void DelWebalizerOrg()
		{
			try 
			{
                // The virtual directory is removed first; if that throws, the webalizer folder is
                // left in place. The reports folder is not deleted here.
                m_eblib_RemoteObject.RemoveMetaObject(IISPath, "webalizer", "IIsWebVirtualDir");
                m_eblib_RemoteObject.DeleteDir(WebalizerPath);
			}
			catch(Exception ex)
			{
				throw new Exception(string.Format("Error : {0}", ex.Message));
			}
		}

        /* Properties */
		private string IISPath
		{
			get
			{
              		return string.Format("IIS://localhost/w3svc/{0}/ROOT", IISIndex.Invoke());
			}
		}

		private string ReportsPath
		{
			get
			{
                		// A home directory of D:\sites\org gives D:\sites\org\reports.
                		return string.Format("{0}\\reports", HomeDirectory.Invoke());
			}
		}

		private string WebalizerPath
		{
			get
			{
                		return string.Format("{0}\\webalizer", HomeDirectory.Invoke());
			}
		}

		private string WebalizerConfFilePath
	       	{
			get
			{
                 		// The configuration file lives in the webalizer folder, not in the reports
                 		// folder.
                 		return string.Format("{0}\\webalizer.conf", WebalizerPath);
			}
		}
		private string WebalizerStateFilePath
		{
			get
			{
                 		// State file that GetDailyTotals reads for the current month's daily
                 		// figures.
                 		return string.Format("{0}\\webalizer.current", ReportsPath);
			}
		}

		private string WebalizerHistFilePath
		{
			get
			{
                 		// History file that GetMonthlyTotals reads, one line per month.
                 		return string.Format("{0}\\webalizer.hist", ReportsPath);
			}
		}
		
		private string WebalizerDefaultFilePath
		{
			get
			{
                		// Target of the placeholder written during provisioning.
                		return string.Format("{0}\\index.html", ReportsPath);
			}
		}

	}

}
