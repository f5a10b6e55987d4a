/*
 * Resolves a help ID to a help-page URL and wraps it in a HelpAnchor. Each constructor reads the
 * pageFormat config section, looks the ID up in an XML map file, and joins the application path,
 * help folder and page. Parsed maps are kept in the ASP.NET cache by physical path, and locale
 * folder checks are kept in a static table shared by all requests. Any exception during
 * construction is logged and replaced by an EmptyHelpAnchor, so getAnchor on a built instance
 * returns non-null. A current HttpContext is required, and the IsResAdmin overloads also read the
 * session.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;

namespace LanmeFen.UI
{
	public class ContextHelp:IContextHelp
	{
		/// <summary>
		/// Maps "folder/locale" keys to the folder to use. The table is static, so it is shared by
		/// all requests, and entries are never removed.
		/// </summary>
		private static Hashtable LocaleFolderMappings = new Hashtable();
		protected HelpAnchor	_helpAnchor;
		
		
		/// <summary>
		/// Gets the localized version of the specified string.
		/// </summary>
		/// <param name="str">The string to localize. If str is of the format MSGID_x, where x is an integer,
		/// then this will return the resource identified by by MSGID_x in the .po file for the current culture</param>
		/// <returns>If the string passed in is of the format MSGID_x, and the resource is found
		/// in the current locale, then the localized version is returned. Else, this function returns 
		/// the same string as passed in.</returns>
		public string _(string str)
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}

		public ContextHelp(String helpID)
			: this(helpID, HttpContext.Current.Request.ApplicationPath + "/images/help_context.gif")
		{
		}

		/// <summary>
		/// Picks the folder through getHelpFilePath, so the resource-admin folder and the session
		/// locale are honored.
		/// </summary>
		public ContextHelp(String helpID, bool IsResAdmin)
			: this(helpID, IsResAdmin, HttpContext.Current.Request.ApplicationPath + "/images/help_context.gif")
		{
		}

		public ContextHelp(String helpID, string imageUrl)
		{
            try
            {
                Hashtable helpInfo = (Hashtable) ConfigurationManager.GetSection("minonex.wvh/pageFormat");
                string AppPath = HttpContext.Current.Request.ApplicationPath;
                // The URL is AppPath/helpFilePath/tag. An ID missing from the map gives a null
                // tag, so the link ends at the help folder itself.
                string helpFileName = AppPath + "/" + (string)helpInfo["helpFilePath"] + "/" + getTag(AppPath + "/" + (string) helpInfo["helpIDPath"], helpID);
			
                _helpAnchor = new HelpAnchor(helpFileName,imageUrl);

            }catch(Exception e)
            {
                string message = String.Format("Failed to create an help anchor for helpID = '{0}' and imageUrl = '{1}'", helpID, imageUrl);
                LocalLog.Error(message, e);
                // A missing config section, an unreadable map file or a duplicate Id lands here,
                // with an anchor that renders nothing.
                _helpAnchor = new EmptyHelpAnchor();
            }
        }

		public ContextHelp(String helpID, bool IsResAdmin, string imageUrl)
        {
            try{
                Hashtable helpInfo = (Hashtable) ConfigurationManager.GetSection("minonex.wvh/pageFormat");
                string AppPath = HttpContext.Current.Request.ApplicationPath;
                string helpFilePath = getHelpFilePath(helpInfo, AppPath, IsResAdmin);

                string helpFileName = AppPath + "/" + helpFilePath + "/" + getTag(AppPath + "/" + (string)helpInfo["helpIDPath"], helpID);
			
                _helpAnchor = new HelpAnchor(helpFileName, imageUrl);
            } catch(Exception e)
            {
                string message = String.Format("Failed to create an help anchor for helpID = '{0}' and imageUrl = '{1}'", helpID, imageUrl);
                LocalLog.Error(message, e);
                _helpAnchor = new EmptyHelpAnchor();
            }
        }

        public ContextHelp(String helpID, string ComponentFolderName, bool isServiceComponent)
        {
            try
            {
                Hashtable helpInfo = (Hashtable) ConfigurationManager.GetSection("minonex.wvh/pageFormat");
                string AppPath = HttpContext.Current.Request.ApplicationPath;

                string helpidPath = (string)helpInfo["helpIDPath"];
                // Only the second segment and the file name of helpIDPath are kept. For example,
                // "a/b/ids.xml" makes the map path
                // AppPath/b/ServiceComponents/ComponentFolderName/ids.xml. A path with fewer than
                // two segments throws and falls into the catch.
                string[] tokens = helpidPath.Split('/');

                string helpFileName = AppPath + "/" + (string)helpInfo["helpFilePath"] + "/" 
                    + getTag(AppPath + "/" + tokens[1] + "/ServiceComponents/" + ComponentFolderName + "/" + tokens[tokens.Length - 1], helpID);

                _helpAnchor = new HelpAnchor(helpFileName, HttpContext.Current.Request.ApplicationPath + "/images/help_context.gif");
            }catch(Exception e)
            {
                string message = String.Format("Failed to create an help anchor for helpID = '{0}' and ComponentFolderName = '{1}' and isServiceComponent = '{2}'", helpID, ComponentFolderName, isServiceComponent.ToString());
                LocalLog.Error(message, e);
                _helpAnchor = new EmptyHelpAnchor();
            }
        }

        /// <summary>
        /// Combines the service-component map path of the overload above with the admin and locale
        /// folder choice of getHelpFilePath.
        /// </summary>
        public ContextHelp(String helpID, string ComponentFolderName, bool isServiceComponent, bool IsResAdmin)
        {
            try{
                Hashtable helpInfo = (Hashtable) ConfigurationManager.GetSection("minonex.wvh/pageFormat");
                string AppPath = HttpContext.Current.Request.ApplicationPath;

                string helpidPath = (string)helpInfo["helpIDPath"];
                string[] tokens = helpidPath.Split('/');
                string helpFilePath = getHelpFilePath(helpInfo, AppPath, IsResAdmin);

                string helpFileName = AppPath + "/" + helpFilePath + "/" 
                    + getTag(AppPath + "/" + tokens[1] + "/ServiceComponents/" + ComponentFolderName + "/" + tokens[tokens.Length - 1], helpID);

                _helpAnchor = new HelpAnchor(helpFileName, HttpContext.Current.Request.ApplicationPath + "/images/help_context.gif");
            }catch(Exception e)
            {
                string message = String.Format("Failed to create an help anchor for helpID = '{0}' and ComponentFolderName = '{1}' and isServiceComponent = '{2}'", helpID, ComponentFolderName, isServiceComponent.ToString());
                LocalLog.Error(message, e);
                _helpAnchor = new EmptyHelpAnchor();
            }
        }

        /// <summary>
        /// Returns helpFilePathRes for resource admins and helpFilePath otherwise, extended by the
        /// session locale when that subfolder exists. For example, "help" with locale "de-DE" gives
        /// "help/de-DE" if the folder exists, else "help". A null locale or "en-US" skips the
        /// lookup. A request with no session throws here, which the calling constructor catches.
        /// </summary>
        private string getHelpFilePath(Hashtable helpInfo, string AppPath, bool IsResAdmin)
        {
            string ResMgrLocale = (string)HttpContext.Current.Session[LanmeFen.UI.I18N.ResConsts.CILetterCode];

            string helpFilePath;
            if (IsResAdmin)
            {
                helpFilePath = (string)helpInfo["helpFilePathRes"];
            }
            else
            {
                helpFilePath = (string)helpInfo["helpFilePath"];
            }
            if (ResMgrLocale != null)
                if (ResMgrLocale != "en-US")
                {
                    string keyStr = helpFilePath + "/" + ResMgrLocale ; 

                    // The disk check runs once per folder and locale pair; a folder created or
                    // removed later is not noticed.
                    if(LocaleFolderMappings.ContainsKey(keyStr))
                    {
                        helpFilePath = (string)LocaleFolderMappings[keyStr];
                    }
                    else
                    {
                        HttpRequest Request = HttpContext.Current.Request;
                        DirectoryInfo dirInfo = new DirectoryInfo(Request.MapPath(AppPath + "\\" + helpFilePath +"\\" +ResMgrLocale));
                        if (dirInfo.Exists)
                            helpFilePath= helpFilePath + "/" +ResMgrLocale;		    

                        // Writes are serialized on SyncRoot because the table is shared by
                        // concurrent requests.
                        lock(LocaleFolderMappings.SyncRoot)
                        {
                            LocaleFolderMappings[keyStr] = helpFilePath;
                        }
                    }
                }
            return helpFilePath;
        }


        /// <summary>
        /// Builds an Id-to-URL table from every Page and SubPage element, with URLs lower-cased.
        /// With a root StartUrl, other URLs become fragments of it: StartUrl "Index.htm" and Url
        /// "Users.htm" give "index.htm#users.htm". Without that attribute, reading .Value throws
        /// and URLs stay as they are.
        /// </summary>
        private Hashtable readPageIds(string path) 
        {
            XmlTextReader text = new XmlTextReader(path);
            // No resolver is set, so external references in the file are not fetched while
            // parsing.
            text.XmlResolver = null;
			
            XmlDataDocument doc = new XmlDataDocument(); 
            doc.Load(text);
            string StartUrl = "";//Startpage, for which help ID's are not specified
            bool isStartpage = true;
            try
            {
                XmlElement root = doc.DocumentElement;
                StartUrl = root.Attributes["StartUrl"].Value.ToString().ToLower();
            }
            catch
            {
                isStartpage = false;
            }
            XmlNodeList Pages = doc.GetElementsByTagName("Page"); 
            XmlNodeList SubPages = doc.GetElementsByTagName("SubPage"); 
            doc = null; //Get rid of doc 
            text.Close(); 
            Hashtable pages = new Hashtable(); 
            if(Pages == null && SubPages == null )
            {
                return pages;
            }
            if(Pages != null)
            {
                string Id;
                string Url;

                foreach(XmlNode node in Pages) 
                { 
                     Id = node.Attributes["Id"].Value.ToString(); 
                     Url = node.Attributes["Url"].Value.ToString().ToLower(); 
                    if(isStartpage && Url != StartUrl)
                    {
                        Url = StartUrl + "#" + Url;
                    }
                    // Add throws on an Id already present, including one shared by a Page and a
                    // SubPage.
                    pages.Add(Id, Url); 
                } 
            }
            if(SubPages != null)
            {
                string Id;
                string Url;

                foreach(XmlNode node in SubPages) 
                { 
                    Id = node.Attributes["Id"].Value.ToString(); 
                    Url = node.Attributes["Url"].Value.ToString().ToLower(); 
                    if(isStartpage && Url != StartUrl)
                    {
                        Url = StartUrl + "#" + Url;
                    }
                    pages.Add(Id, Url); 
                } 
            }
            return pages; 
        }

        /// <summary>
        /// Parses the map on first use and caches it under its physical path with no dependency, so
        /// edits to the file show up only after the entry leaves the cache. Unknown IDs return
        /// null.
        /// </summary>
        private string getTag(string filename, string id) 
        { 
            HttpRequest Request = HttpContext.Current.Request;  
            string path = Request.MapPath(filename); 

            Hashtable pages = (Hashtable)HttpContext.Current.Cache.Get(path); 
            if(pages == null) 
            { 
                pages = readPageIds(path); 
                HttpContext.Current.Cache.Insert(path, pages); 
            } 

            return (string)pages[id];
        }
	    public HelpAnchor getAnchor()
		{
			return _helpAnchor;
		}
	}
}
