/*
 * Manages one mail user on a mail backend by turning each lifecycle step (provision, destroy,
 * suspend, resume, edit, password change) and each per-user feature (forwards, autoresponder,
 * aliases, web mail URL) into a named mail API call that takes a string argument array. Every call
 * goes through InvokeMailAPI, leaves its text output in m_stdout, and the calling method parses
 * that output with outputparser straight away. The constructor either connects to remoting proxies
 * on the server or creates local backend objects, then asks the backend once whether it needs
 * backward compatibility. That answer picks between two argument layouts and two output formats in
 * every method below. Export and Import write or read the aliases, forwards and autoresponder of
 * the user as three serialized files, wrapped between pre and post backend hooks, and Provision
 * and Destroy keep the user count on the shared component config up to date.
 */
namespace Minonex.Services.mail.Backend
{
	using Minonex.WVH;
	using LanmeFen.Backend;
	using Minonex.Services.mail;
	using Minonex.WVH.ServicePlugin;
	using Minonex.WVH.ServiceBackendPlugin;
	using System;
	using System.Collections;
	
	/// <summary>
	/// Reads flags from the public config field, which starts null and is not set in this class, so
	/// the host has to assign it before Provision, UpdateItems, ChangePassword, GetMailUserUrl,
	/// Export or Import run in the non-backward-compatible layout.
	/// </summary>
	public class MailVirtualServiceComponentUser : VirtualServiceComponentUser
	{
        /// <summary>
        /// Export and Import join these three names to the same data folder, so each file an export
        /// writes is the one the matching import reads.
        /// </summary>
        private const string c_ua_xml = "useraliases.xml";
        private const string c_ar_xml = "autoresponder.xml";
        private const string c_uf_xml = "userforwards.xml";
        /// <summary>
        /// Supplies the OU name, name parts and password sent in every API call; Provision may
        /// overwrite its FirstName.
        /// </summary>
        UserData m_user;
        /// <summary>
        /// Runs every mail API call, either as a remoting proxy or as an in-process object,
        /// depending on the mode chosen in the constructor.
        /// </summary>
        mailRemotingInterface m_RemoteObject;
        /// <summary>
        /// In the code here, used only to serialize and deserialize the export and import data
        /// files.
        /// </summary>
        SyteFen.MinonexServiceBackend m_eblib_RemoteObject;
        /// <summary>
        /// Only the part of the user name before the first '@'; the OU name is sent separately as
        /// its own argument.
        /// </summary>
        string m_username;
        mailVSCConfig m_vscconfig;
        /// <summary>
        /// Shared by all methods, so it holds only the output of the most recent call and must be
        /// parsed before the next call overwrites it.
        /// </summary>
        string m_stdout;
        /// <summary>
        /// Set once in the constructor; when true, calls use the shorter argument lists and output
        /// is parsed in the older one-line-per-user format.
        /// </summary>
        bool m_bbackwardcompatible;

        /// <summary>
        /// Any exception from the backend, whatever its type, is rethrown as CatchAllMailException
        /// built from the API name and the original message, so callers need to catch only that one
        /// type; the original exception object is not passed on.
        /// </summary>
        private void InvokeMailAPI(string apiname, string [] args, out string stdout)
        {
            try
            {
                m_RemoteObject.InvokeMailAPI (apiname, args, out stdout);
            }
            catch (Exception e)
            {
                throw new CatchAllMailException(apiname, e.Message);            
            }
        }

        /// <summary>
        /// Starts null; see the class comment for which methods read its three Enable flags.
        /// </summary>
        public mailVSCUConfig config = null;

        /// <summary>
        /// Filled in through the Import attribute rather than the constructor; GetExportImportArg
        /// calls it to build the home path handed to the backend.
        /// </summary>
        [Import("homedir", PluginType.Server)]
        StringProperty HomeDirectory = null;

        public MailVirtualServiceComponentUser(VirtualServiceComponentUserData data, IVirtualServiceComponent component,
                                        IVirtualService service, IVirtualServiceUser vsUser, UserData userData):
                base(data, component, service, vsUser, userData)
        {
            m_user = userData;
            
            // For "ann@site" this gives ["ann", "site"] and m_username "ann"; a name with no '@'
            // is used whole.
            string [] user_domain = m_user.UserName.Split('@');
            m_username = user_domain[0];
            // The config object is shared with the component, so changes to CurrentUsersCount made
            // here are seen through the component too.
            m_vscconfig = ((MailVirtualServiceComponent)component).config;
             // In unified mode both backend objects are remoting proxies to the user's server;
             // Activator.GetObject only builds a proxy, so no connection is made until the first
             // method call on it.
             if (Minonex.WVH.Constants.UNIFY_MODE)
            {
                m_RemoteObject =(mailRemotingInterface) Activator.GetObject(
                            typeof(mailRemotingInterface),
                            "tcp://" + data.ServerName + ":19638/mail");

                // A second service on the same host and port under a different URI; it is used
                // only for the file serialization done during export and import.
                m_eblib_RemoteObject =(SyteFen.MinonexServiceBackend) Activator.GetObject(
                            typeof(SyteFen.ServiceBackendInterface),
                            "tcp://" + data.ServerName + ":19638/MinonexServiceBackend");
            }
            else
            {
                // Outside unified mode the backend runs in this process, so the same calls go
                // straight to local objects.
                m_RemoteObject = new mailBackendServer();
                m_eblib_RemoteObject = new SyteFen.MinonexServiceBackend();
            }
            
            // This is the first call made on the backend, so a remote connection failure shows up
            // here, while the object is being built.
            m_bbackwardcompatible = m_RemoteObject.NeedBackwardCompatibility();
        }
        
        // --------------  Plugin Interface methods ----------------------------
        public override void Provision()
        {
	    	ActionLog.Info("mail: Provision user " + m_user.UserName);
            // When all three name parts are empty, the full name is copied into FirstName so the
            // backend still gets a name; this changes the shared user data.
            if(m_user.FirstName.Equals("") && m_user.MiddleName.Equals("") && m_user.LastName.Equals(""))
            {
                m_user.FirstName = m_user.FullName;
            }
            String[] args;
            // The backward layout sends 6 values; the newer one adds three flags from config as
            // "1" or "0". For example, forwards on, autoresponders off and web access on send
            // "1","0","1".
            if (m_bbackwardcompatible)
            {
                args = new string[6]
                {
                    m_user.OUName,m_username,m_user.Password,m_user.FirstName,m_user.MiddleName,m_user.LastName,
                };
            }
            else
            {
                
                args = new string[9]
                {
                    m_user.OUName,m_username,m_user.Password,m_user.FirstName,m_user.MiddleName,m_user.LastName
                    , config.UserEnableForwards ? "1": "0",config.UserEnableAutoresponders ? "1": "0",config.UserEnableWebAccess ? "1": "0"
                };
            }
            // A failure here propagates out of the method, so the user count on the next line is
            // raised only after a successful add.
            InvokeMailAPI("EAddUser",args, out m_stdout);
            m_vscconfig.CurrentUsersCount = m_vscconfig.CurrentUsersCount + 1;
        }
        public override void Destroy()
        {
        	ActionLog.Info("mail: Destroy user " + m_user.UserName);
            // Aliases are removed first and the user afterwards; each of the two stages has its
            // own try, so a failure in one is logged and does not stop the other.
            String[] args = new string[2]
            { m_user.OUName,m_username };                
            //need to first remove the aliases
            try
            {
                String[] listargs;
                // The older listing call takes only the OU name and returns every user of the OU,
                // so the method has to pick out this user's line itself.
                if (m_bbackwardcompatible)
                    listargs = new string[1]
                    {m_user.OUName};
                else
                    listargs = new string[2]
                    { m_user.OUName,m_username };  

                InvokeMailAPI("EGetUserAliasList",listargs, out m_stdout);                
                string []all_aliases = new string[]{};
                // In the older format each line is a user name, a space, then its aliases
                // separated by commas. The line whose first field matches the user name, ignoring
                // case, is used; for user "Ann", the line "ann a1,a2" gives a1 and a2.
                if (m_bbackwardcompatible)
                {
                    if(m_stdout != "")
                    {
                        string[] users = outputparser.ParseNLSeparatedData(m_stdout);
                        foreach (string user in users)
                        {
                            string[] user_aliases = outputparser.ParseData(user,' ');
                            if(user_aliases[0].ToLower() == m_username.ToLower())
                            {
                                // A matching line with no second field means the user has no
                                // aliases, so the list stays empty.
                                if( user_aliases.Length <= 1 )  // no aliases
                                    break;

                                all_aliases = outputparser.ParseData(user_aliases[1],',');
                                break;
                            }
                        }
                    }
                    
                }
                else
                {
                    // The newer format returns only this user's aliases, one per line.
                    all_aliases = outputparser.ParseNLSeparatedData(m_stdout); 
                               
                }
                ArrayList al = new ArrayList();
                foreach (string aliasname in all_aliases)
                {
                    UserAlias alias = new UserAlias(aliasname);
                    al.Add(alias);
                }
                UserAlias[] aliases = (UserAlias[])al.ToArray(typeof(UserAlias));

                // An exception from one delete leaves the loop, so later aliases are not deleted;
                // the exception is logged and the user deletion below is still attempted.
                foreach (UserAlias alias in aliases)
                {
                    String[] delargs = new string[3]
                    { m_user.OUName,m_username,alias.UserAliasName };                
                    InvokeMailAPI("EDeleteUserAlias",delargs, out m_stdout);
                }
            }
            catch (Exception e)
            {
                ActionLog.Err(e.Message);
            }
            try
            {
                    
                // A failed delete is only logged, and the count below is still lowered.
                InvokeMailAPI("EDeleteUser",args, out m_stdout);
            }
            catch (Exception e)
            {
                ActionLog.Err(e.Message);
            }
            // The check keeps the count from going below zero when the user was never counted.
            if (m_vscconfig.CurrentUsersCount != 0)
                m_vscconfig.CurrentUsersCount = m_vscconfig.CurrentUsersCount - 1;
                
                                    
        }        
        /// <summary>
        /// Start maps to the backend's resume call, and Stop to its suspend call.
        /// </summary>
        public override void Start()
        {
	    	ActionLog.Info("mail: Resume user " + m_user.UserName);
        	String[] args = new string[2]
            { m_user.OUName,m_username };                
            InvokeMailAPI("EResumeUser",args, out m_stdout);        	
        }        
        public override void Stop()
        {
		    ActionLog.Info("mail: Suspend user " + m_user.UserName);
        	String[] args = new string[2]
            { m_user.OUName,m_username };                
            InvokeMailAPI("ESuspendUser",args, out m_stdout);
        }
        /// <summary>
        /// Only logs; no backend call is made.
        /// </summary>
        public override void Refresh()
        {
	    	ActionLog.Info("mail: Refreshing config for user " + m_user.UserName);
        }
        
        
        /// <summary>
        /// Only the log line is inside the foreach; the whole user record is then sent once,
        /// whatever items changed.
        /// </summary>
        protected override void UpdateItems(string[] items)
        {
		    ActionLog.Info("mail: Updating config for user " + m_user.UserName);
            foreach (string item in items)
		        ActionLog.Info("item=" + item);
                // nothing really to do here we should always update
                //in case any of the use info has changed like first name,last name etc
            String[] args;
            // Same 6- or 9-value layout as in Provision, sent through EEditUser so the backend
            // gets the current names, password and flags.
            if(m_bbackwardcompatible)
            {
                args = new string[6]
                 {
                    m_user.OUName,m_username,m_user.Password,m_user.FirstName,m_user.MiddleName, m_user.LastName
                 };
            }
            else
            {
                   args = new string[9]
                    {                    
                        m_user.OUName,m_username,m_user.Password,m_user.FirstName,m_user.MiddleName, m_user.LastName
                        , config.UserEnableForwards ? "1": "0",config.UserEnableAutoresponders ? "1": "0",config.UserEnableWebAccess ? "1": "0"
                    };
            }
            InvokeMailAPI("EEditUser",args, out m_stdout);

        }
        
        /// <summary>
        /// Sends the same edit call as UpdateItems with newPassword in the password slot;
        /// m_user.Password itself is not changed here.
        /// </summary>
        public override void ChangePassword(string newPassword)
        {
	        ActionLog.Info("mail: Changing password for user " + m_user.UserName);
            String[] args;
            if(m_bbackwardcompatible)
            {
                args = new string[6]
                 {
                    m_user.OUName,m_username,newPassword,m_user.FirstName,m_user.MiddleName, m_user.LastName
                 };
            }
            else
            {
                   args = new string[9]
                    {                    
                        m_user.OUName,m_username,newPassword,m_user.FirstName,m_user.MiddleName, m_user.LastName
                        , config.UserEnableForwards ? "1": "0",config.UserEnableAutoresponders ? "1": "0",config.UserEnableWebAccess ? "1": "0"
                    };
            }
            InvokeMailAPI("EEditUser",args, out m_stdout);
                
    	}

		/// <summary>
		/// Export the user data to the given file location
		/// </summary>
		/// <param name="datafolderpath"> The temporay folder path created to export the data</param>
		public override void Export(string datafolderpath)
		{
			ActionLog.Info("MailVirtualServiceComponentUser :: Export called");
			ActionLog.Info("data folder path : {0}", datafolderpath);

			// The same seven-value argument list is passed to both the pre and the post export
			// hook.
			string[] args = GetExportImportArg(datafolderpath);

			//first do the preexportuser of the backend .. don't care about the errors if API not implemented
			try
			{
				// A failure is only logged, and only when its message does not say the vendor
				// lacks the API; either way export continues.
				InvokeMailAPI("EPreExportUser", args, out m_stdout);
			}
			catch(Exception excp)
			{
				string errorMessage = excp.Message;
				if(this.IsExportImportAPIImplemented(errorMessage))
				{
					ActionLog.Warn("EPreExportUser: Error : {0}", errorMessage);
				}
			}

            //Export useraliases
            string userAliasFileName = "";
            // Each of the three exports has its own try, so one failure is logged as a warning and
            // the other files are still written.
            try
            {
				userAliasFileName = this.GetXMLFileName(datafolderpath, c_ua_xml);
                this.ExportUserAliases(userAliasFileName);
            }
            catch (Exception excp)
            {
                ActionLog.Warn("Unable to export user aliases to file {0}. Error : {1}"
                                    , userAliasFileName, excp.Message);
            }

            //Export userforwards
            try
            {
				userAliasFileName = this.GetXMLFileName(datafolderpath, c_uf_xml);
                this.ExportUserForwards(userAliasFileName);
            }
            catch (Exception excp)
            {
                ActionLog.Warn("Unable to export forwards to file {0}. Error : {1}"
                                    , userAliasFileName, excp.Message);
            }

            //Export autoresponder
            try
            {
				userAliasFileName = this.GetXMLFileName(datafolderpath, c_ar_xml);
                this.ExportUserAutoResponders(userAliasFileName);
            }
            catch (Exception excp)
            {
                ActionLog.Warn("Unable to export autoresponder to file {0}. Error : {1}"
                                   , userAliasFileName, excp.Message);
            }

			try
			{
				// Runs even when some of the exports above failed.
				InvokeMailAPI("EPostExportUser", args, out m_stdout);
			}
			catch(Exception excp)
			{
				string errorMessage = excp.Message;
				if(this.IsExportImportAPIImplemented(errorMessage))
				{
					ActionLog.Warn("EPostExportUser: Error : {0}", errorMessage);
				}
			}
		}

		/// <summary>
		/// Import the user data from the given folder
		/// </summary>
		/// <param name="datafolderpath"> The temporay folder path holding the data to import</param>
		public override void Import(string datafolderpath)
		{
			ActionLog.Info("MailVirtualServiceComponentUser :: Import called");
			ActionLog.Info("data folder path : {0}", datafolderpath);

			// Same arguments as Export, so the backend hooks see the same home path, folder and
			// flags.
			string[] args = GetExportImportArg(datafolderpath);

			//first do the preimportuser of the backend .. don't care about the errors if API not implemented
			try
			{
				InvokeMailAPI("EPreImportUser", args, out m_stdout);
			}
			catch (Exception excp)
			{
				string errorMessage = excp.Message;
				if (this.IsExportImportAPIImplemented(errorMessage))
				{
					ActionLog.Warn("EPreImportUser: Error : {0}", errorMessage);
				}
			}

            //Import useraliases
            string userAliasFileName="";
            try
            {
                // Imported values are added to whatever the user already has; nothing is cleared
                // first.
                userAliasFileName = this.GetXMLFileName(datafolderpath, c_ua_xml);
                this.ImportUserAliases(userAliasFileName);
            }
            catch (Exception excp)
            {
                ActionLog.Warn("Unable to import user aliases to file {0}. Error : {1}"
                                    , userAliasFileName, excp.Message);
            }


            //Import userforwards
            try
            {
                userAliasFileName = this.GetXMLFileName(datafolderpath, c_uf_xml);
                this.ImportUserForwards(userAliasFileName);
            }
            catch (Exception excp)
            {
                ActionLog.Warn("Unable to import forwards to file {0}. Error : {1}"
                                    , userAliasFileName, excp.Message);
            }

            //Import autoresponder
            try
            {
                userAliasFileName = this.GetXMLFileName(datafolderpath, c_ar_xml);
                this.ImportUserAutoResponders(userAliasFileName);
            }
            catch (Exception excp)
            {
                ActionLog.Warn("Unable to import autoresponder to file {0}. Error : {1}"
                                    , userAliasFileName, excp.Message);
            }

			//call the epostimportuser now
			try
			{
				// Runs even when some of the imports above failed, and its error is handled the
				// same way as the pre-import hook's.
				this.InvokeMailAPI("EPostImportUser", args, out m_stdout);
			}
			catch (Exception excp)
			{
				string errorMessage = excp.Message;
				if (this.IsExportImportAPIImplemented(errorMessage))
				{
					ActionLog.Warn("EPostImportUser: Error : {0}", errorMessage);
				}
			}
		}

// ------------------------   User forward related

        [ActionLog("MSGID_MAIL_29C31E14")]
        [SvcMethod(UpdateMode.None)]
        public ForwardAddress[] GetForwardList()
        {
            String[] args = new string[2]
            { m_user.OUName,m_username };                

            // Forwards are asked for by OU and user name in both layouts; only the parsing of the
            // output differs.
            InvokeMailAPI("EGetForwardList",args, out m_stdout);
            string[] forwardstr;
            if (m_bbackwardcompatible)
            {
                if(m_stdout != "")
                {
                    // The older output is a single line such as "ann x@a,y@b\n": the trailing
                    // newline is trimmed, the line is split on spaces, and the second field split
                    // on commas gives x@a and y@b.
                    string [] tmp = m_stdout.TrimEnd(new char[]{'\n'}).Split(' ');
                    forwardstr = outputparser.ParseData(tmp[1],',');
                }
                else
                {
                    forwardstr = new string[0];
                }
            
            }
            else
            {
                // The newer output lists one forward address per line.
                forwardstr = outputparser.ParseNLSeparatedData(m_stdout);
                
            }
            ArrayList al = new ArrayList();
            foreach (string forwardval in forwardstr)
            {
                ForwardAddress forwardadd = new ForwardAddress(forwardval);
                al.Add(forwardadd);
            }
            // Each address string becomes one ForwardAddress, so an empty output gives an empty
            // array.
            return (ForwardAddress[])al.ToArray(typeof(ForwardAddress));
        }

        [ActionLog("MSGID_MAIL_36C50FB5")]
        [SvcMethod(UpdateMode.None)]
        public void AddForward(string Forward)
        {
            // The address is passed to the backend as given; no checking is done here.
            String[] args = new string[3]
            { m_user.OUName,m_username,Forward};                

            InvokeMailAPI("EAddForward",args, out m_stdout);

        }
        

        [ActionLog("MSGID_MAIL_148D0A8D")]
        [SvcMethod(UpdateMode.None)]
        public void DeleteForward(string Forward)
        {
            String[] args = new string[3]
            { m_user.OUName,m_username,Forward};                

            InvokeMailAPI("EDeleteForward",args, out m_stdout);
        }

// ------------------------- AutoResponder related

        [ActionLog("MSGID_MAIL_1BF80209")]
        [SvcMethod(UpdateMode.None)]
        public AutoResponder GetAutoResponder()
        {
            String[] args; string[] tmp = null;
            AutoResponder res   = new AutoResponder();
            // In the older layout the colon-separated user info is read first, and when its sixth
            // field is "0" the method returns a disabled, empty responder without asking the
            // backend for the text.
            if ( m_bbackwardcompatible )
            {
                args = new string[2]
                    { m_user.OUName,m_username };                
                InvokeMailAPI("EGetUserInfo",args, out m_stdout);
                tmp = outputparser.ParseData(m_stdout,':');
                if (tmp[5] == "0")
                {
                    res.bAutoResponder = false;
                    res.AutoResponderMessage = res.AutoResponderSubject = "";
                    return res;
                }
            }
            args = new string[2]
                { m_user.OUName,m_username };                

            InvokeMailAPI("EGetAutoResponder",args, out m_stdout);
            
                // Empty output means no autoresponder is set.
                if (m_stdout.Length == 0)
                {
                    res.bAutoResponder = false;
                    res.AutoResponderMessage = res.AutoResponderSubject = "";
                }
                else
                {
                    res.bAutoResponder = true;
                    res.AutoResponderSubject = "";
                    // Output of exactly "\r\n\r\n" counts as enabled with an empty subject; the
                    // message is not assigned in that case.
                    if ( m_stdout != "\r\n\r\n")
                    {
                        // The first line is the subject, and each later line is added to the
                        // message followed by '\n'. For example, "Away\nBack Monday\nThanks" gives
                        // the subject "Away" and the message "Back Monday\nThanks\n".
                        tmp        = outputparser.ParseNLSeparatedData(m_stdout);
                        res.AutoResponderSubject = tmp[0];
                        res.AutoResponderMessage = "";
                        for (int i = 1 ; i < tmp.Length; i ++)
                            res.AutoResponderMessage = res.AutoResponderMessage + tmp[i] + '\n';
                    }
                }
				 return res;

        }

        [ActionLog("MSGID_MAIL_1B40125D")]
        [SvcMethod(UpdateMode.None)]
        public void SetAutoResponder(AutoResponder autoResponder)
        {
            String[] args1, args2;
            // When disabled, the backend responder is deleted and the subject and message are
            // ignored.
            if (autoResponder.bAutoResponder)
            {
                string buf;
                if (m_bbackwardcompatible)
                {
                   // The older backend gets newlines replaced by '#', so "a\nb" is sent as "a#b".
                   buf  = autoResponder.AutoResponderMessage.Replace('\n','#');
                }
                else 
                {
                     buf = autoResponder.AutoResponderMessage;
                }
                args1 = new string[4]
                { m_user.OUName,m_username, autoResponder.AutoResponderSubject, buf};                
                InvokeMailAPI("ESetAutoResponder",args1, out m_stdout);
            }
            else
            {
                args2 = new string[2]
                { m_user.OUName,m_username };                
                InvokeMailAPI("EDeleteAutoResponder",args2, out m_stdout);
            }

        }
                //-------------------User alias functions ----------------------------

        [SvcMethod(UpdateMode.None)]
        [ActionLog("MSGID_MAIL_C4305D2")]
        public UserAlias[] GetUserAliasList()
        {
            String[] args;
            
            // Uses the same per-layout arguments and parsing as the alias cleanup in Destroy.
            if (m_bbackwardcompatible)
                args = new string[1]
                {m_user.OUName};
            else
                args = new string[2]
                { m_user.OUName,m_username };  

            InvokeMailAPI("EGetUserAliasList",args, out m_stdout);
            
        
            // Starts empty, so empty output, or no matching line in the older format, returns no
            // aliases.
            string[] all_aliases = new string[]{};
            if (m_bbackwardcompatible)
            {
                if(m_stdout != "")
                {
                    string[] users = outputparser.ParseNLSeparatedData(m_stdout);
                    foreach (string user in users)
                    {
                        string[] user_aliases = outputparser.ParseData(user,' ');
                        if(user_aliases[0].ToLower() == m_username.ToLower())
                        {
                            if (user_aliases.Length <= 1)	// no aliases
                                break;

                            all_aliases = outputparser.ParseData(user_aliases[1],',');
                            break;
                        }
                    }
                }
                
            }
            else
            {   
                    all_aliases = outputparser.ParseNLSeparatedData(m_stdout); 
                               
            }
            ArrayList al = new ArrayList();
            foreach (string aliasname in all_aliases)
            {
                UserAlias alias = new UserAlias(aliasname);
                al.Add(alias);
            }
            return (UserAlias[])al.ToArray(typeof(UserAlias));
            
        }

        [SvcMethod(UpdateMode.None)]
        [ActionLog("MSGID_MAIL_37AAA1E3")]
        public void AddUserAlias(string UserAlias)
        {
            String[] args = new string[3]
            { m_user.OUName,m_username,UserAlias};                

            InvokeMailAPI("EAddUserAlias",args, out m_stdout);
        }

        [ActionLog("MSGID_MAIL_3B538AFA")]
        [SvcMethod(UpdateMode.None)]
        public void DeleteUserAlias(string UserAlias)
        {
            String[] args = new string[3]
            { m_user.OUName,m_username,UserAlias};                

            InvokeMailAPI("EDeleteUserAlias",args, out m_stdout);
        }

        [SvcMethod(UpdateMode.None)]        
        public string GetMailUser()
        {
        	// The OU name is used as the domain part, so user "ann" in OU "site" gives "ann@site".
        	return m_username + "@" + m_user.OUName;
        }
        //------------------------- Web Access -------------------------------------
        [SvcMethod(UpdateMode.None)]        
        public string GetMailUserUrl()
        {
            // Returns "" when web access is off; otherwise it returns the first line of the URL
            // output. Only the OU name is sent, so the URL comes back per OU.
            if( config.UserEnableWebAccess )
            {
                String[] args = new string[1]
                    { m_user.OUName };                
                InvokeMailAPI("EGetMailUrl",args,out m_stdout);
                string[] url =outputparser.ParseNLSeparatedData(m_stdout);
                return url[0];
            }
            else
                return "";
        }
       //----------------------------- Export Import related ------------------
        private void ExportUserAliases(string filename)
        {
            //call get user aliases 
            UserAlias[] aliases = this.GetUserAliasList();
            // Only the alias names are stored as plain strings, so ImportUserAliases can pass each
            // one straight to AddUserAlias.
            ArrayList useraliases = new ArrayList(aliases.Length);
            
            foreach (UserAlias ualias in aliases)
            {
                useraliases.Add(ualias.UserAliasName);
            }
            this.SerializeHelper(filename, useraliases);
        }

        private void ImportUserAliases(string filename)
        {
            //deserialize into an arraylist and assing that 
            ArrayList useraliases = this.DeserializeHelper(filename);

            // Each entry is cast to string, which matches what ExportUserAliases writes.
            foreach (string ualias in useraliases)
            {
                this.AddUserAlias(ualias);
            }
        }

        private void ExportUserForwards(string filename)
        {
            //call get user forwards 
            ForwardAddress[] aliases = this.GetForwardList();
            ArrayList useraliases = new ArrayList(aliases.Length);

            foreach (ForwardAddress ualias in aliases)
            {
                // Only the address strings are stored, which ImportUserForwards passes back one by
                // one to AddForward.
                useraliases.Add(ualias.EmailAddress);
            }
            this.SerializeHelper(filename, useraliases);
        }

        private void ImportUserForwards(string filename)
        {
            //deserialize into an arraylist and assing that 
            ArrayList useraliases = this.DeserializeHelper(filename);

            foreach (string ualias in useraliases)
            {
                this.AddForward(ualias);
            }
        }

        private void ExportUserAutoResponders(string filename)
        {
            //call get auto responder 
            AutoResponder aresponder = this.GetAutoResponder();
           
            // The three key names must match the ones ImportUserAutoResponders reads; the flag is
            // stored as a boxed bool.
            Hashtable ht = new Hashtable(3);
            ht["AutoResponderMessage"] = aresponder.AutoResponderMessage;
            ht["AutoResponderSubject"] = aresponder.AutoResponderSubject;
            ht["bAutoResponder"] = aresponder.bAutoResponder;

            this.m_eblib_RemoteObject.SerializeToFile(filename, ht);

        }

        private void ImportUserAutoResponders(string filename)
        {
            //deserialize into a hashtable 
            Hashtable ht = (Hashtable)this.m_eblib_RemoteObject.DeserializeFromFile(filename);
            
            //load the values from the hashtable and then call the setauto responder
            AutoResponder aresponder = new AutoResponder();
            // A missing flag key yields null, and unboxing it to bool throws; Import catches that
            // and logs it as a warning.
            aresponder.AutoResponderMessage = (string)ht["AutoResponderMessage"];
            aresponder.AutoResponderSubject = (string)ht["AutoResponderSubject"];
            aresponder.bAutoResponder = (bool)ht["bAutoResponder"];

            // Reapplies the responder through SetAutoResponder, so an exported disabled state
            // deletes any responder on the importing side.
            this.SetAutoResponder(aresponder);
        }



        private void SerializeHelper(string filename, ArrayList list)
        {
            // The file format is decided by the serialization backend object, not by this class.
            this.m_eblib_RemoteObject.SerializeToFile(filename, list);
        }

        private ArrayList DeserializeHelper(string filename)
        {
            return (ArrayList)this.m_eblib_RemoteObject.DeserializeFromFile(filename);
        }

        private string GetXMLFileName(string exportpath, string filename)
        {
            return string.Format(@"{0}\{1}",exportpath, filename);
        }
		private string[] GetExportImportArg(string datafolderpath)
		{
			// The home directory from the host property with "\mail" appended.
			string homedir = this.HomeDirectory.Invoke() + @"\mail";
			// The order is OU, user, mail home, data folder, then the forward, autoresponder and
			// web-access flags as "1" or "0"; all four pre and post hooks get this same list.
			string[] args = new string[] { m_user.OUName,
												 m_username,
												 homedir,
												 datafolderpath,
                                                 this.config.UserEnableForwards ? "1": "0",
                                                 this.config.UserEnableAutoresponders ? "1": "0",
                                                 this.config.UserEnableWebAccess ? "1": "0"
                                         };

			return args;
		}

		/// <summary>
		/// Returns false only when the message contains the vendor's not-implemented phrase,
		/// checked case-sensitively, so a missing hook is passed over quietly while any other error
		/// is logged.
		/// </summary>
		private bool IsExportImportAPIImplemented(string errmsg)
		{
			string notimplmsg = "is not implemented by the mail vendor";
			if (errmsg.IndexOf(notimplmsg) == -1)
			{
				return true;
			}

			return false;
		}
    }
}
