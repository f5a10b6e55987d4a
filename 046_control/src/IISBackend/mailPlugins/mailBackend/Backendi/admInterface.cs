/*
 * Drives a site's mail service by turning each lifecycle step and admin request into a named
 * command (EAddDomain, EEditDomain, EGetSpamFilterList and so on). Each command goes with a string
 * argument array through InvokeMailAPI to a mail backend object, and its text output is then split
 * into lines or fields. The constructor picks that backend and a helper that writes and reads
 * files, either as TCP remoting proxies on the component's server or as local instances. It also
 * asks the backend once whether it needs the older, shorter argument layouts, and that answer then
 * selects the layout in many calls. Site settings come from imported property delegates and from
 * the config object, which has to be set before Provision, updates, exports or imports run. Export
 * and Import round-trip mailing lists, distribution lists, domain aliases, spam filters and the
 * catch-all user through separate files in a data folder, and a failure in one step does not stop
 * the rest.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;

using LanmeFen.Validation ;
using Minonex.WVH ;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin ;
using LanmeFen;
using LanmeFen.Backend ;
using LanmeFen.WVH ;
using MinonexInterfaces;
using Minonex.Services;
using Minonex.Services.mail;
using SyteFen ;

namespace Minonex.Services.mail.Backend
{
	/// <summary>
	/// One instance serves one site's mail component, and every command it sends is scoped by
	/// m_site.Name as the mail domain.
	/// </summary>
	public class MailVirtualServiceComponent : VirtualServiceComponent
	{
		/// <summary>
		/// Kinds of spam filter address that GetSpamFilterType can detect; Mapsftype turns each
		/// into the backend's type code, and UnknownSpamFilter marks an address that no validator
		/// accepted.
		/// </summary>
		enum SpamFilterType
		{
			DomainSpamFilter = 0,
			EmailSpamFilter,
			IPSpamFilter,
			UnknownSpamFilter
		}

		/// <summary>
		/// File names of the export set. GetXMLFileName joins each one to the data folder, and the
		/// two list exports add a second file whose name is the full path with "_members.xml"
		/// appended.
		/// </summary>
		private const string c_ml_xml = "mailinglist.xml";
		private const string c_dl_xml = "distributionlist.xml";
		private const string c_da_xml = "domainaliaslist.xml";
		private const string c_sf_xml = "spamfilter.xml";
		private const string c_ca_xml = "catalalluser.xml";

		SiteData m_site;
		/// <summary>
		/// Backend that runs every named mail command; it is set once in the constructor and never
		/// replaced.
		/// </summary>
		mailRemotingInterface m_RemoteObject;

		/// <summary>
		/// Object that writes and reads the export files; it is chosen together with
		/// m_RemoteObject, so it is remote exactly when the backend is.
		/// </summary>
		private SyteFen.MinonexServiceBackend MinonexRemoteObject;
		

		private	IVirtualService 					m_ivirtualservice;

		/// <summary>
		/// True when the backend asked for the older argument layouts. It decides the shape of the
		/// argument arrays for domain, user, alias and spam filter commands, and how spam filter
		/// output lines are read.
		/// </summary>
		private bool m_bbackwardcompatible;

		/// <summary>
		/// Site-level feature switches and provisioning state; still null after construction, so it
		/// has to be assigned before any method that reads it runs.
		/// </summary>
		internal mailVSCConfig config = null;

		/// <summary>
		/// Site values reached through imported delegates; each is invoked at the point of use, so
		/// a value is read fresh on every call rather than captured at construction.
		/// </summary>
		[Import("ip",PluginType.VSC)]
		private StringProperty IPAddress = null;
		
		[Import("homedir",PluginType.VSC)]
		private StringProperty HomeDirectory = null;
		
		[Import("MaxUsers",PluginType.VSC)]
		private LongProperty MaxUsers = null;

		/// <summary>
		/// Used only by Provision to fetch the admin's password for the site's organization unit.
		/// </summary>
		[Import ("GetMainAdminData", PluginType.PersistencyManager, "ConfigManager")]
		private ConfigGetMainAdminData GetMainAdminData = null;

		[Import("IsIpbased",PluginType.VSC)]
		private BoolProperty IPbasedType = null;
		
		/// <summary>
		/// Invokes the imported delegate on each read instead of caching, so Provision sends the
		/// value current at that moment.
		/// </summary>
		private bool m_isIpbased
		{
			get
			{
				return IPbasedType();
			}
		}

		[Import("GlobalChangeIPNotification",PluginType.VSC)]
		private BoolProperty ChangeIPNotification = null;
		
		/// <summary>
		/// Read by changeip: while this is true, the per-site EChangeDomainIP command is skipped.
		/// </summary>
		private bool m_GlobalChangeIPNotification
		{
			get
			{
				return ChangeIPNotification();
			}
		}

		/// <summary>
		/// The four DNS delegates are optional imports. Provision and Destroy test them for null,
		/// so with no DNS plugin present the mail domain is still created or removed and no DNS
		/// records are touched.
		/// </summary>
		public delegate Int32 AddMXRecordDelegate(string zone, string host, string mailexchanger, Int32 precedence);
		[Import("AddMXRecord", PluginType.SVC, "msdns", optional = true)]
		private AddMXRecordDelegate AddMXRecord = null;
		
		public delegate Int32 AddHostRecordDelegate(string zone, string host, string ipaddress, bool updatereverse);
		[Import("AddHostRecord", PluginType.SVC, "msdns", optional = true)]
		private AddHostRecordDelegate AddHostRecord = null;
		
		public delegate Int32 DeleteMXRecordDelegate(string zone, string host, string mailexchanger, Int32 precedence);
		[Import("DeleteMXRecord", PluginType.SVC, "msdns", optional = true)]
		private DeleteMXRecordDelegate DeleteMXRecord = null;
		
		public delegate Int32 DeleteHostRecordDelegate(string zone, string host, string ipaddress);
		[Import("DeleteHostRecord", PluginType.SVC, "msdns", optional = true)]
		private DeleteHostRecordDelegate DeleteHostRecord = null;


		/// <summary>
		/// Returns the instantiator that UpdateItems uses to list the users of this virtual
		/// service; the getter invokes the imported delegate each time.
		/// </summary>
		public delegate VSCInstantiator tcvsci() ;
		[Import ("WVSCInstantiator", PluginType.VSC, "WebHosting")]
		private tcvsci tWVSCInstantiator = null ;

		private VSCInstantiator WVSCInstantiator
		{
			get
			{
				return tWVSCInstantiator() ;
			}
		}

		/// <summary>
		/// Holds the text output of the most recent backend command. Every call overwrites it, so
		/// each reader parses it right after its own call, before any other command runs.
		/// </summary>
		private string m_stdout;

		// a wrapper around m_RemoteObject.InvokeMailAPI which throws
		// CatchAllMailException when something goes wrong.
		private void InvokeMailAPI (string apiname, string[] args, out string stdout)
		{
			
			// Every backend command in this class goes through here, so callers only need to
			// handle one exception type. Only the command name and the original message are passed
			// on; the original exception object is not attached.
			try
			{
				m_RemoteObject.InvokeMailAPI(apiname, args, out stdout);
			}
			catch (Exception e)
			{
				throw new CatchAllMailException(apiname,e.Message);
			}
		}

		public MailVirtualServiceComponent (VirtualServiceComponentData vscData,
													IVirtualService vs, SiteData site)
			: base(vscData, vs, site)
		{
			m_ivirtualservice = vs;

			// Virtualiser object instantiation.
			m_site = site;

			// In unify mode both objects are TCP remoting proxies to port 19638 on the component's
			// server. Activator.GetObject builds a proxy without contacting the server, so an
			// unreachable server first shows up at the NeedBackwardCompatibility call below.
			// Otherwise both objects are created in this process.
			if (Constants.UNIFY_MODE)
			{
				m_RemoteObject = (mailRemotingInterface)Activator.GetObject(
					typeof(mailRemotingInterface),"tcp://" + vscData.ServerName + ":19638/mail") ;
				MinonexRemoteObject = (SyteFen.MinonexServiceBackend)Activator.GetObject(
					typeof(SyteFen.ServiceBackendInterface),"tcp://" + vscData.ServerName + ":19638/MinonexServiceBackend") ;

			}

			else
			{
				m_RemoteObject = new mailBackendServer();
				MinonexRemoteObject=new MinonexServiceBackend();
			}

			// Asked only here, so the argument layout stays fixed for the life of the component.
			m_bbackwardcompatible = m_RemoteObject.NeedBackwardCompatibility();
			
		}

		/// <summary>
		/// Creates the mail domain with EAddDomain, adds DNS records when the DNS plugin is
		/// present, and finally marks config.IsMailProvisioned. If EAddDomain throws, the flag is
		/// not set and no DNS records are added.
		/// </summary>
		public override void Provision()
		{
			ActionLog.Info("mail: Provision site " + m_site.Name);


			// This is the main admin username when the mail is created.
			string strCompleteUserName = m_site.AdminUserName;

			string strPath;
			string[] strName;
			string strUser;

			strName = strCompleteUserName.Split('@');
			strUser = strName[0];
		
			// The password comes from the persistency manager's record for the site's organization
			// unit, not from the site data.
			UserData adminData = GetMainAdminData(m_site.OUID);
			strPath = HomeDirectory() + "\\mail";
			
			// -1 is passed through unchanged, and any other limit is sent as one more than
			// configured, so MaxUsers 5 is sent as "6". _CallEditAPI applies the same rule.
			string strMaxUsers = MaxUsers().ToString();
			if (MaxUsers() != -1)
			{
				long tmpMaxUsers = MaxUsers() + 1;
				strMaxUsers = tmpMaxUsers.ToString();
			}

			string[] strparms;
			// Older backends take only these first six values. Newer ones also get the IP-based
			// flag and eight feature switches, each as "1" or "0", in this fixed order, which the
			// backend reads by position.
			if (m_bbackwardcompatible)
			{
				strparms = new string[]
				{
					m_site.Name,
					IPAddress(),
					strPath,
					strMaxUsers,
					strUser,
					adminData.Password
				};
			}
			else
			{
				strparms = new string[]
				{
					m_site.Name,
					IPAddress(),
					strPath,
					strMaxUsers,
					strUser,
					adminData.Password,
					m_isIpbased?"1":"0",
					config.EnableMailingLists?"1":"0",
					config.EnableDomainAliases?"1":"0",
					config.EnableDistributionLists?"1":"0",
					config.EnableSpamFilters?"1":"0",
					config.EnableUserAliases?"1":"0",
					config.EnableForwards?"1":"0",
					config.EnableAutoresponders?"1":"0",
					config.EnableWebAccess?"1":"0"
				};
			}


			InvokeMailAPI("EAddDomain", strparms, out m_stdout);

			// Adds an MX record at the zone apex pointing to "mail.<site>" with precedence 10 and,
			// if that delegate exists, a "mail" host record for the site's IP with no reverse
			// entry; for site example.com the exchanger is mail.example.com. DNS failures are only
			// logged, so the domain already created stays in place.
			if (AddMXRecord != null)
			{
				try
				{
					string mailExchanger = "mail." + m_site.Name;
					AddMXRecord(m_site.Name, "", mailExchanger, 10);
					if (AddHostRecord != null)
					{
						AddHostRecord(m_site.Name,"mail",IPAddress(),false);
					}
				}
				catch (Exception e)
				{
					ActionLog.Info("Unable to add DNS entries " + e.InnerException);
				}
			}
			// Reached only after EAddDomain returned without throwing; changeip checks this flag
			// before sending an IP change.
			config.IsMailProvisioned = true;
		}

		/// <summary>
		/// Removes the domain and then its DNS records. A failed EDeleteDomain is only logged as a
		/// warning and the DNS cleanup still runs, with the same exchanger name, precedence and
		/// host as Provision.
		/// </summary>
		public override void Destroy()
		{
			ActionLog.Info("mail: Destroy site " + m_site.Name);
			string[] strparms = new string[]{m_site.Name};
			// issue the command to remove the domain
			try
			{
				InvokeMailAPI("EDeleteDomain", strparms, out m_stdout);
			}
			catch(Exception e)
			{
				ActionLog.Warn(e.Message);
			}

			if (DeleteMXRecord != null)
			{
				try
				{
					string mailExchanger = "mail." + m_site.Name;
					DeleteMXRecord(m_site.Name, "", mailExchanger, 10);
					if (DeleteHostRecord != null)
					{
						DeleteHostRecord(m_site.Name,"mail",IPAddress());
					}
				}
				catch (Exception e)
				{
					ActionLog.Info("Unable to delete DNS entries " + e.Message);
				}
			}
		}
		
		/// <summary>
		/// Start resumes and Stop suspends the whole mail domain; both let backend errors propagate
		/// as CatchAllMailException.
		/// </summary>
		public override void Start()
		{
			ActionLog.Info("mail: Resume site " + m_site.Name);
			string[] strparms = new string[]{m_site.Name};
			InvokeMailAPI("EResumeDomain", strparms, out m_stdout);
		}

		
		
		public override void Stop()
		{
			ActionLog.Info("mail: Suspend site " + m_site.Name);
			string[] strparms = new string[]{m_site.Name};
			InvokeMailAPI("ESuspendDomain", strparms, out m_stdout);
		}


		/// <summary>
		/// Only logs; no backend command is sent.
		/// </summary>
		public override void Refresh()
		{
			ActionLog.Info("mail: Refreshing config for site " + m_site.Name);
		}

		/// <summary>
		/// EEditDomain is resent with the full current switch set whatever the items are. Only
		/// changes to web access, forwards or autoresponders are also copied into each user's mail
		/// config, and item names not listed in the switch are ignored.
		/// </summary>
		protected override void UpdateItems(string[] items)
		{
			bool isRedirect = false;
			bool isForward = false;
			bool isEnableWebAccess = false;

			// we just set a flag for each of the parameters whose change
			// has to be propagated to the users.

			ActionLog.Info("mail: Updating config for site " + m_site.Name);

			foreach (string item in items)
			{
				ActionLog.Info("item=" + item);

				switch (item)
				{
					case "EnableWebAccess": isEnableWebAccess = true; break;
					case "EnableForwards": isForward = true; break;
					case "EnableAutoresponders": isRedirect = true; break;
					default : break;
				}
			}

			// Change the lock parameters
			_CallEditAPI();

			//need to update the vsus also with all the changes, if webaccess,
			// forwards or redirection changed.
			if (isEnableWebAccess 
				|| isForward 
				|| isRedirect)
			{
				// Users come from the WebHosting instantiator as a dictionary; a null result means
				// no propagation, and entries whose value is not a VirtualServiceUser are skipped.
				VSCInstantiator vscUser = WVSCInstantiator;
				IDictionary virtualServiceUserCollection = 
					vscUser.GetUsers(m_ivirtualservice);
				if(virtualServiceUserCollection != null)
				{
					IDictionaryEnumerator ide =
						virtualServiceUserCollection.GetEnumerator();
					while(ide.MoveNext())
					{
						VirtualServiceUser virtualServiceUser = null;
						if(ide.Entry.Value is VirtualServiceUser)
						{
							virtualServiceUser = (VirtualServiceUser)
								ide.Entry.Value;

							// Each user's mail component is fetched by the name "mail". Only the
							// settings flagged above are overwritten, so a user keeps its own
							// values for the others.
							mailVSCUConfig mailconfig = null;

							// We have a user, so propagate redirection , 
							// forward and WebAccess value.
							mailconfig =  ((MailVirtualServiceComponentUser)
								virtualServiceUser.GetComponent("mail")).config;

							// Now update the values as set by the user.
							if (isRedirect)
							{
								mailconfig.UserEnableAutoresponders = config.EnableAutoresponders;
							}
							if (isForward)
							{
								mailconfig.UserEnableForwards = config.EnableForwards;
							}
							if (isEnableWebAccess)
							{
								mailconfig.UserEnableWebAccess = config.EnableWebAccess;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sends EEditDomain with the user limit, using the same +1 rule as Provision, and, for
		/// newer backends, the eight feature switches in Provision's order. It is shared by
		/// UpdateItems and ChangeMaxUserCount.
		/// </summary>
		private void _CallEditAPI()
		{
			string strMaxUsers = MaxUsers().ToString();
			if (MaxUsers() != -1)
			{
				long tmpMaxUsers = MaxUsers() + 1;
				strMaxUsers = tmpMaxUsers.ToString();
			}

			ActionLog.Info("mailbox count : ", new string[]{strMaxUsers});

			string[] strparms;

			if (m_bbackwardcompatible)
			{
				strparms = new string[]
				{
					m_site.Name,
					strMaxUsers,
				};
			}
			else
			{
				strparms = new string[]
				{
					m_site.Name,
					strMaxUsers,
					config.EnableMailingLists?"1":"0",
					config.EnableDomainAliases?"1":"0",
					config.EnableDistributionLists?"1":"0",
					config.EnableSpamFilters?"1":"0",
					config.EnableUserAliases?"1":"0",
					config.EnableForwards?"1":"0",
					config.EnableAutoresponders?"1":"0",
					config.EnableWebAccess?"1":"0"
				};
			}
			InvokeMailAPI("EEditDomain", strparms, out m_stdout);
		}

		/// <summary>
		/// Changes the password through EEditUser, naming the user by the part of username before
		/// '@' within the site's domain. The three empty strings are sent as they are in both
		/// layouts, and newer backends also receive the site's forwards, autoresponders and web
		/// access switches.
		/// </summary>
		public override void ChangeMainAdminPassword(string username, string newPassword)
		{
			ActionLog.Info("mail: Changing password for the main administrator of the site " + m_site.Name);
			// Two things set here, redirect/forward,  we don't change.
			string strUserNamePart;
			string[] strName;
			string[] strparms;

			strUserNamePart = username;

			strName = strUserNamePart.Split('@');

			// username in mail world is the part before @
			// domain name is the website name.

			if (m_bbackwardcompatible)
			{
				strparms = new string[]
				{
					m_site.Name,
					strName[0],
					newPassword,
					"",
					"",
					"",
				};
			}
			else
			{
				strparms = new string[]
				{
					m_site.Name,
					strName[0],
					newPassword,
					"",
					"",
					"",
					config.EnableForwards?"1":"0",
					config.EnableAutoresponders?"1":"0",
					config.EnableWebAccess?"1":"0",

				};
			}

			InvokeMailAPI("EEditUser", strparms, out m_stdout);
		}

		public override void Export(string datafolderpath)
		{
			//x First determine the arguments.
			//x Export sites are implemented in a try-catch structure, so
			//x that even if some of the API's dont get implemented, and also
			//x if there are some errors, we still want to keep on backuping other
			//x data. Further, we would not like to treat "is not implemented" as an
			//x error, since the vendors may not have implemented these
			//x interfaces in which case we would still want to ignore these cases.
			ActionLog.Info("MailVirtualServiceComponent :: Export called");
			// The pre and post commands receive the argument array from GetExportImportArg, while
			// each item export writes its own file named by one of the c_*_xml constants.
			string [] args = GetExportImportArg(datafolderpath);
			string errmsg;
			string filename = "";
			try
			{
				InvokeMailAPI("EPreExportDomain", args, out m_stdout);
			}
			catch (Exception e)
			{
				errmsg = e.Message;
				// A failure whose message says the vendor does not implement the command is
				// dropped silently; any other failure is logged and the export goes on.
				if(IsExportImportAPIImplemented(errmsg))
				{
					ActionLog.Warn("EPreExportDomain: Error : {0}", errmsg);
				}
			}

			//x Export mailing list. Catch any exceptions here.
			try
			{
				// filename is set before each call, so a warning names the file of the step that
				// failed.
				filename = GetXMLFileName(datafolderpath, c_ml_xml);
				ExportMailingList(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to export mailing list to file {0}. Error : {1}",
					filename, e.Message);
			}

			//x Export distribution list. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_dl_xml);
				ExportDistributionList(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to export distribution list to file {0}. Error : {1}",
					filename, e.Message);
			}
 
			//x Export Domain alias. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_da_xml);
				ExportDomainAlias(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to export domain alias to file {0}. Error : {1}",
					filename, e.Message);
			}

			//x Export Spam filter. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_sf_xml);
				ExportSpamFilter(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to export spam filter to file {0}. Error : {1}",
					filename, e.Message);
			}

			//x Export CatchAll user. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_ca_xml);
				ExportCatchAllUser(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to export catch all user setting to file {0}. Error : {1}",
					filename, e.Message);
			}

			//x Call the PostExport.
			try
			{
				InvokeMailAPI("EPostExportDomain", args, out m_stdout);
			}
			catch(Exception e)
			{
				errmsg = e.Message;
				if(IsExportImportAPIImplemented(errmsg))
				{
					ActionLog.Warn("EPostExportDomain: Error : {0}", errmsg);
				}
			}
		}
		/// <summary>
		/// Mirrors Export with the same files and the same argument array. Items are re-added
		/// through the public Add methods, so they go through the same argument layouts and
		/// validation as admin requests.
		/// </summary>
		public override void Import(string datafolderpath)
		{
			//x First determine the arguments.
			//x Errors of the single import steps are caught, so that the
			//x remaining data still gets imported.

			string [] args = GetExportImportArg(datafolderpath);
			string errmsg;
			string filename = "";
			try
			{
				InvokeMailAPI("EPreImportDomain", args, out m_stdout);
			}
			catch (Exception e)
			{
				errmsg = e.Message;
				if(IsExportImportAPIImplemented(errmsg))
				{
					ActionLog.Warn("EPreImportDomain: Error : {0}", errmsg);
				}
			}

			//x Import mailing list. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_ml_xml);
				ImportMailingList(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import mailing list to file {0}. Error : {1}",
					filename, e.Message);
			}

			//x Import distribution list. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_dl_xml);
				ImportDistributionList(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import distribution list to file {0}. Error : {1}",
					filename, e.Message);
			}
 
			//x Import Domain alias. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_da_xml);
				ImportDomainAlias(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import domain alias to file {0}. Error : {1}",
					filename, e.Message);
			}

			//x Import Spam filter. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_sf_xml);
				ImportSpamFilter(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import spam filter to file {0}. Error : {1}",
					filename, e.Message);
			}

			//x Import catch all user. Catch any exceptions here.
			try
			{
				filename = GetXMLFileName(datafolderpath, c_ca_xml);
				ImportCatchAllUser(filename);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import catch all user setting to file {0}. Error : {1}",
					filename, e.Message);
			}

			//x Call the PostImport.
			try
			{
				InvokeMailAPI("EPostImportDomain", args, out m_stdout);
			}
			catch(Exception e)
			{
				errmsg = e.Message;
				if(IsExportImportAPIImplemented(errmsg))
				{
					ActionLog.Warn("EPostImportDomain: Error : {0}", errmsg);
				}
			}

		}


		//================================================================
		// Svc Interface methods.
		/// <summary>
		/// Returns the domain aliases of the site.
		/// </summary>
		/// <returns>Domain alias list</returns>
		
		[ActionLog("MSGID_MAIL_309B66A2")]
		[SvcMethod(UpdateMode.Immed)]
		public Minonex.Services.mail.DomainAlias[] GetDomainAliasList()
		{
			// Each line that the parser returns becomes one DomainAlias, in the order the backend
			// listed them.
			string[] strDomainAliasList;
			strDomainAliasList = _GetDomainAliasList();
			ArrayList outputObjects = new ArrayList();
			foreach (string dalias in strDomainAliasList)
			{
				Minonex.Services.mail.DomainAlias DomAlias = new Minonex.Services.mail.DomainAlias(dalias);
				outputObjects.Add(DomAlias);
			}
			return (Minonex.Services.mail.DomainAlias[])outputObjects.ToArray(typeof(Minonex.Services.mail.DomainAlias));
		}



		/// <summary>
		/// Raw alias lines; ExportDomainAlias serializes this same array.
		/// </summary>
		private string[] _GetDomainAliasList()
		{
			string[] strparms= new string[]{m_site.Name};
			InvokeMailAPI("EGetDomainAliasList", strparms, out m_stdout);
			return outputparser.ParseNLSeparatedData(m_stdout);			
		}
		/// <summary>
		/// Add a domain alias to the site.
		/// </summary>
		/// <param name="DomainAlias">domain alias to be added</param>
		[ActionLog("MSGID_MAIL_BB14550")]
		[SvcMethod(UpdateMode.Immed)]
		public void AddDomainAlias(string DomainAlias)
		{
			string[] strparms=new string[]{m_site.Name, DomainAlias};
			InvokeMailAPI("EAddDomainAlias", strparms, out m_stdout);
		}

		/// <summary>
		/// Delete a domain alias from the site.
		/// </summary>
		/// <param name="DomainAlias">domain alias to be deleted</param>
		[ActionLog("MSGID_MAIL_1F04EC03")]
		[SvcMethod(UpdateMode.Immed)]
		public void DeleteDomainAlias(string DomainAlias)
		{
			// Older backends identify the alias by itself, without the site name.
			string[] strparms;
			if (m_bbackwardcompatible)
			{
				strparms = new string[]{DomainAlias};
			}
			else
			{
				strparms = new string[]{m_site.Name, DomainAlias};
			}
			InvokeMailAPI("EDeleteDomainAlias", strparms, out m_stdout);
		}
		
		[ActionLog("MSGID_MAIL_11ECA056")]
		[SvcMethod(UpdateMode.Immed)]
		public Minonex.Services.mail.DistributionList[] GetDistributionListList()
		{
			string[] strDistributionListList;
			// Same pattern as GetDomainAliasList: one DistributionList for each output line.
			strDistributionListList = _GetDistributionListList();
			ArrayList outputObjects = new ArrayList();
			foreach (string dlist in strDistributionListList)
			{
				Minonex.Services.mail.DistributionList DistList= new Minonex.Services.mail.DistributionList(dlist);
				outputObjects.Add(DistList);
			}
			return (Minonex.Services.mail.DistributionList[])outputObjects.ToArray(typeof(Minonex.Services.mail.DistributionList));
		}

		/// <summary>
		/// Raw list names, also used by ExportDistributionList to find each list's members.
		/// </summary>
		private string[] _GetDistributionListList()
		{
			string[] strparms = new string[]{m_site.Name};
			InvokeMailAPI("EGetDistributionListList", strparms, out m_stdout);
			return outputparser.ParseNLSeparatedData(m_stdout);
		}
		
		[ActionLog("MSGID_MAIL_2C6741F7")]
		[SvcMethod(UpdateMode.Immed)]
		public void AddDistributionList(string DistributionList)
		{
			string[] strparms=new string[]{ m_site.Name, DistributionList};
			InvokeMailAPI("EAddDistributionList", strparms, out m_stdout);
		}

		[ActionLog("MSGID_MAIL_193F60F0")]
		[SvcMethod(UpdateMode.Immed)]
		public void DeleteDistributionList(string DistributionList)
		{
			string[] strparms=new string[]{m_site.Name, DistributionList};
			InvokeMailAPI("EDeleteDistributionList", strparms, out m_stdout);
		}
		
		[ActionLog("MSGID_MAIL_2CEBF89D")]
		[SvcMethod(UpdateMode.Immed)]
		public Minonex.Services.mail.DistributionListMember[] GetDistributionListMemberList(string DistributionList)
		{
			string[] strDistributionListMemberList;
			// Each member line becomes a DistributionListMember unchanged, with no field
			// splitting.
			strDistributionListMemberList = _GetDistributionListMemberList(DistributionList);
			ArrayList outputObjects = new ArrayList();
			foreach (string dlistmem in strDistributionListMemberList)
			{
				Minonex.Services.mail.DistributionListMember DistListMem= new Minonex.Services.mail.DistributionListMember(dlistmem);
				outputObjects.Add(DistListMem);
			}
			return (Minonex.Services.mail.DistributionListMember[])outputObjects.ToArray(typeof(Minonex.Services.mail.DistributionListMember));
		}

		private string[] _GetDistributionListMemberList(string DistributionList)
		{
			string[] strparms = new string[]{m_site.Name,DistributionList};
			InvokeMailAPI("EGetDistributionListMemberList", strparms, out m_stdout);
			return outputparser.ParseNLSeparatedData(m_stdout);
		}
		[ActionLog("MSGID_MAIL_3991B6CE")]
		[SvcMethod(UpdateMode.Immed)]
		public void AddDistributionListMember(string DistributionList, string MemberAddress)
		{
			string[] strparms=new string[]{m_site.Name, DistributionList, MemberAddress};
			InvokeMailAPI("EAddDistributionListMember", strparms, out m_stdout);
		}
		
		[ActionLog("MSGID_MAIL_1320E4E3")]
		[SvcMethod(UpdateMode.Immed)]
		public void DeleteDistributionListMember(string DistributionList, string MemberAddress)
		{
			string[] strparms=new string[]{m_site.Name, DistributionList, MemberAddress};
			InvokeMailAPI("EDeleteDistributionListMember", strparms, out m_stdout);
		}

		[ActionLog("MSGID_MAIL_3A9EDDC6")]
		[SvcMethod(UpdateMode.Immed)]
		public Minonex.Services.mail.MailingList[] GetMailingListList()
		{
			string[] strMailingListList;
			// One MailingList for each output line; the raw names are also what ExportMailingList
			// writes.
			strMailingListList = _GetMailingListList();
			ArrayList outputObjects = new ArrayList();
			foreach (string mlist in strMailingListList)
			{
				Minonex.Services.mail.MailingList MayList = new Minonex.Services.mail.MailingList(mlist);
				outputObjects.Add(MayList);
			}
			return (Minonex.Services.mail.MailingList[])outputObjects.ToArray(typeof(Minonex.Services.mail.MailingList));
		}

		private string[] _GetMailingListList()
		{
			string[] strparms= new string[]{m_site.Name};
			InvokeMailAPI("EGetMailingListList", strparms, out m_stdout);
			return outputparser.ParseNLSeparatedData(m_stdout);
		}
		
		[ActionLog("MSGID_MAIL_C32B97E")]
		[SvcMethod(UpdateMode.Immed)]
		public void AddMailingList(string MailingList)
		{
			string[] strparms=new string[]{m_site.Name, MailingList};
			InvokeMailAPI("EAddMailingList", strparms, out m_stdout);
		}

		[ActionLog("MSGID_MAIL_E34D08D")]
		[SvcMethod(UpdateMode.Immed)]
		public void DeleteMailingList(string MailingList)
		{
			string[] strparms=new string[]{m_site.Name, MailingList};
			InvokeMailAPI("EDeleteMailingList", strparms, out m_stdout);
		}

		[ActionLog("MSGID_MAIL_223E8A15")]
		[SvcMethod(UpdateMode.Immed)]
		public Minonex.Services.mail.MailingListMember[] GetMailingListMemberList(string MailingList)
		{
			string[] strMailingListMemberList;
			strMailingListMemberList = _GetMailingListMemberList(MailingList);
			ArrayList outputObjects = new ArrayList();
			foreach (string mlmember in strMailingListMemberList)
			{
				string[] parsed = outputparser.ParseData(mlmember, ':');
				Minonex.Services.mail.MailingListMember MlMem = 
					new Minonex.Services.mail.MailingListMember(parsed[0], parsed[1]);
				outputObjects.Add(MlMem);
			}
			return (Minonex.Services.mail.MailingListMember[])outputObjects.ToArray(typeof(Minonex.Services.mail.MailingListMember));
		}

		/// <summary>
		/// Returns the raw colon-separated member lines used both by GetMailingListMemberList and
		/// by ExportMailingList.
		/// </summary>
		public string[] _GetMailingListMemberList(string MailingList)
		{
			string[] strparms= new string[]{m_site.Name, MailingList};
			InvokeMailAPI("EGetMailingListMemberList", strparms, out m_stdout);
			return outputparser.ParseNLSeparatedData(m_stdout);
		}

		[ActionLog("MSGID_MAIL_A0034AC")]
		[SvcMethod(UpdateMode.Immed)]
		public void AddMailingListMember(string MailingList, MailingListMember mailingListMember)
		{
			

			// Four values in this order: site, list, member name, member email.
			string[] strparms=new string[]
				{
					m_site.Name, 
					MailingList, 
					mailingListMember.MailingListMemberName, 
					mailingListMember.MailingListMemberEmail
				};
			InvokeMailAPI("EAddMailingListMember", strparms, out m_stdout);
		}

		[ActionLog("MSGID_MAIL_1462AA82")]
		[SvcMethod(UpdateMode.Immed)]
		public void DeleteMailingListMember(string MailingList, string MailingListMemberEmail)
		{
			// A member is removed by list and email alone; the name is not sent.
			string[] strparms=new string[]
				{
					m_site.Name, 
					MailingList, 
					MailingListMemberEmail
				};
			InvokeMailAPI("EDeleteMailingListMember", strparms, out m_stdout);
		}

		/// <summary>
		/// Tries the validators in the order IP, email, domain name and returns the type of the
		/// first one that does not throw, so an address accepted by more than one validator takes
		/// the earliest type. Any exception from a validator counts as a rejection.
		/// </summary>
		private SpamFilterType GetSpamFilterType(string SpamFilterAddress)
		{
			try
			{
				Validator.ValidateIPAddress(SpamFilterAddress);
				return SpamFilterType.IPSpamFilter;
			}
			catch(Exception)
			{
				// Do nothing. :)
			}
			try
			{
				Validator.ValidateEmail(SpamFilterAddress);
				return SpamFilterType.EmailSpamFilter;
			}
			catch(Exception)
			{
				// Do nothing. :)
			}
			try
			{
				Validator.ValidateFQDN(SpamFilterAddress);
				return SpamFilterType.DomainSpamFilter;
			}
			catch(Exception)
			{
				// Do nothing. :)
			}
			return SpamFilterType.UnknownSpamFilter;
		}
		
		[ActionLog("MSGID_MAIL_AB3050A")]
		[SvcMethod(UpdateMode.Immed)]
		public Minonex.Services.mail.SpamFilter[] GetSpamFilterList()
		{
			string[] strSpamFilterList;
			strSpamFilterList = _GetSpamFilterList();
			ArrayList outputObjects = new ArrayList();
			foreach (string spamfilter in strSpamFilterList)
			{
				Minonex.Services.mail.SpamFilter sf;

				// In the older layout each output line is space-separated and the address is the
				// third field, so only that field becomes the SpamFilter; newer lines are used
				// whole.
				if(m_bbackwardcompatible)
				{
					string[] parsed = outputparser.ParseData(spamfilter,' ');
					sf = new Minonex.Services.mail.SpamFilter(parsed[2]);
				}
				else
				{
					sf = new Minonex.Services.mail.SpamFilter(spamfilter);
				}
				outputObjects.Add(sf);
			}
			return (Minonex.Services.mail.SpamFilter[])outputObjects.ToArray(typeof(Minonex.Services.mail.SpamFilter));
		}

		private string[] _GetSpamFilterList()
		{
			string[] strparms= new string[]{m_site.Name};
			InvokeMailAPI("EGetSpamFilterList", strparms, out m_stdout);
			return outputparser.ParseNLSeparatedData(m_stdout);

		}

		/// <summary>
		/// Older backends use "1" for both domain and email and "2" for IP, while newer ones use
		/// the words DOMAIN, EMAIL and IP. Unknown yields an empty string, but AddSpamFilter and
		/// DeleteSpamFilter reject Unknown before calling this.
		/// </summary>
		private string Mapsftype(SpamFilterType sft)
		{
			string strsftype;
			switch(sft)
			{
				case SpamFilterType.DomainSpamFilter:
				{
					if (m_bbackwardcompatible)
					{
						strsftype = "1";
					}
					else
					{
						strsftype = "DOMAIN";
					}
				} break;

				case SpamFilterType.EmailSpamFilter:
				{
					if (m_bbackwardcompatible)
					{
						strsftype = "1";
					}
					else
					{
						strsftype = "EMAIL";
					}
					
				}
					break;

				case SpamFilterType.IPSpamFilter:
				{	
					if (m_bbackwardcompatible)
					{
						strsftype = "2";
					}
					else
					{
						strsftype = "IP";
					}	
				} break;

				default:
				{
					strsftype = "";
				} break;
			}
			return strsftype;
		}
		
		[ActionLog("MSGID_MAIL_19069167")]
		[SvcMethod(UpdateMode.Immed)]
		public void AddSpamFilter(string SpamFilterAddress)
		{
			SpamFilterType sft = GetSpamFilterType(SpamFilterAddress);
			if (sft == SpamFilterType.UnknownSpamFilter)
			{
				throw new CatchAllMailException("EAddSpamFilter","Invalid spam filter address specified");
			}
			string strsftype = Mapsftype(sft);
			string[] strparms;
			if (m_bbackwardcompatible)
			{
				strparms = new string[]{m_site.Name, "0", strsftype, SpamFilterAddress};
			}
			else
			{
				strparms = new string[]{m_site.Name, SpamFilterAddress, strsftype};
			}
			InvokeMailAPI("EAddSpamFilter", strparms, out m_stdout);
		}
		
		
		[ActionLog("MSGID_MAIL_1A33629B")]
		[SvcMethod(UpdateMode.Immed)]
		public void DeleteSpamFilter(string SpamFilterAddress)
		{
			string strsftype;
			string[] strparms;
			// Only older backends need the type code for deletion, so only they validate the
			// address; newer ones send the site and the address as given.
			if (m_bbackwardcompatible)
			{
				SpamFilterType sft = GetSpamFilterType(SpamFilterAddress);
				if (sft == SpamFilterType.UnknownSpamFilter)
				{
					throw new CatchAllMailException("EDeleteSpamFilter","Invalid spam filter address");
				}
				strsftype = Mapsftype(sft);
				strparms = new string[]{m_site.Name, "0", strsftype, SpamFilterAddress};
			}
			else
			{
				strparms = new string[]{m_site.Name, SpamFilterAddress};
			}

			InvokeMailAPI("EDeleteSpamFilter", strparms, out m_stdout);
		}

		[ActionLog("MSGID_MAIL_274F67F4")]
		[SvcMethod(UpdateMode.Immed)]
		public string GetCatchallUser()
		{
			// Returns only the first line of the output.
			string[] strparms= new string[]{m_site.Name};
			InvokeMailAPI("EGetCatchallUser", strparms, out m_stdout);
			string[] res = outputparser.ParseNLSeparatedData(m_stdout);
			return res[0];
		}

		[ActionLog("MSGID_MAIL_96BA8E9")]
		[SvcMethod(UpdateMode.Immed)]
		public void SetCatchallUser(string strUser)
		{
			string[] strparms= new string[]{m_site.Name, strUser};
			InvokeMailAPI("ESetCatchallUser", strparms, out m_stdout);
		}

		[SvcMethod(UpdateMode.Immed)]
		public string GetMailUrl()
		{
			// With web access off, an empty string is returned and the backend is not asked.
			if (config.EnableWebAccess == true)
			{
				string[] strparms= new string[]{m_site.Name};
				InvokeMailAPI("EGetMailUrl", strparms, out m_stdout);
				string[] res = outputparser.ParseNLSeparatedData(m_stdout);
				return res[0];
			}
			else
			{
				return "";
			}			
		}

		/// <summary>
		/// Called through the WebHosting import when the site's IP changes. It sends
		/// EChangeDomainIP only when the global notification switch is off and Provision has
		/// completed, and a failure is logged with m_stdout rather than rethrown.
		/// </summary>
		[Import("changeip", PluginType.VSC, "WebHosting")]
		private void changeip(string oldIP, string newIP) 
		{
			if(!m_GlobalChangeIPNotification && config.IsMailProvisioned)
			{

				ActionLog.Info("Changing IP for mail");
				try
				{
					string[] strparms= new string[]{m_site.Name, newIP};
					InvokeMailAPI("EChangeDomainIP", strparms, out m_stdout);
				}
				catch
				{
					ActionLog.Err("Cannot change IP :",new string[]{m_stdout});
				}
			}
		}

		/// <summary>
		/// Resends EEditDomain so that a changed MaxUsers reaches the backend; the feature switches
		/// are resent along with it.
		/// </summary>
		[Import("ChangeMaxUserCount", PluginType.VSC, "WebHosting")]
		private void ChangeMaxUserCount()
		{
			ActionLog.Info("Updating mail user count");
			_CallEditAPI();
		}


		private void ExportMailingList(string filename)
		{
			//x Export only mailing lists and map them to their corresponding
			//x members.
			string [] mllist = _GetMailingListList();
			SerializeHelper(filename, mllist);

			//x Export mailing list members to <filename>_members.xml
			//x Member name are already contained within the mllist.
			filename = string.Format("{0}_members.xml", filename);
			ArrayList obj = new ArrayList();
			foreach(string mlname in mllist)
			{
				string [] allmembers = _GetMailingListMemberList(mlname);
				foreach(string member in allmembers)
				{
					obj.Add(string.Format("{0}:{1}", member, mlname));
				}					
			}
			MinonexRemoteObject.SerializeToFile(filename, obj);
		}
		/// <summary>
		/// Recreates the lists, then splits each member entry on ':' into name, email and list, so
		/// parsed[2] is the list name. An exception from any Add call ends the step and leaves
		/// later lists and members unimported; Import catches and logs it.
		/// </summary>
		private void ImportMailingList(string filename)
		{
			//x Import mailing list first. Catch any exceptions for this.
			string [] mllist = DeserializeHelper (filename);
			foreach(string mlname in mllist)
			{
				AddMailingList(mlname);
			}
			filename = string.Format("{0}_members.xml", filename);
			string [] parsed;

			//x Add all the mailing list members.
			ArrayList list = (ArrayList) MinonexRemoteObject.DeserializeFromFile(filename);
			{
				foreach (string member in list)
				{
					parsed = outputparser.ParseData(member, ':');
					MailingListMember mlmember = new MailingListMember(parsed[0], parsed[1]);
					AddMailingListMember(parsed[2], mlmember);
				}
			}

		}
		/// <summary>
		/// Same two-file layout as ExportMailingList. Distribution members are single strings, so
		/// each "member:list" entry has two fields.
		/// </summary>
		private void ExportDistributionList(string filename)
		{
			//x Export only the dist lists and map them to their corresponding
			//x members.
			string [] dllist = _GetDistributionListList();
			SerializeHelper(filename, dllist);

			//x Export dist list members to <filename>_members.xml
			filename = string.Format("{0}_members.xml", filename);
			ArrayList obj = new ArrayList();
			foreach(string dlname in dllist)
			{
				string [] allmembers = _GetDistributionListMemberList(dlname);
				foreach(string member in allmembers)
				{
					obj.Add(string.Format("{0}:{1}", member, dlname));
				}					
			}
			MinonexRemoteObject.SerializeToFile(filename, obj);
		}
		private void ImportDistributionList(string filename)
		{
			//x Import distribution list first. Catch any exceptions for this.
			string [] dllist = DeserializeHelper (filename);
			foreach(string mlname in dllist)
			{
				AddDistributionList(mlname);
			}

			//x Add all the dist list members.
			filename = string.Format("{0}_members.xml", filename);
			string [] parsed;
			ArrayList list = (ArrayList) MinonexRemoteObject.DeserializeFromFile(filename);
			{
				foreach (string dlist in list)
				{
					parsed = outputparser.ParseData(dlist, ':');
					AddDistributionListMember(parsed[1], parsed[0]);
				}
			}
		}
		private void ExportDomainAlias(string filename)
		{
			string [] da = _GetDomainAliasList();
			SerializeHelper(filename, da);
		}
		private void ImportDomainAlias(string filename)
		{
			string [] dlist = DeserializeHelper (filename);
			foreach(string da in dlist)
			{
				AddDomainAlias(da);
			}
		}
		/// <summary>
		/// Saves the raw lines from _GetSpamFilterList, so the file follows the layout of the
		/// backend that exported it.
		/// </summary>
		private void ExportSpamFilter(string filename)
		{
			string [] sflist = _GetSpamFilterList();
			SerializeHelper(filename, sflist);
		}
		/// <summary>
		/// Older-layout lines are split on spaces and their third field is the address. Each
		/// address goes through AddSpamFilter, so one that fails type detection throws and stops
		/// the rest of the step.
		/// </summary>
		private void ImportSpamFilter(string filename)
		{

			string [] dlist = DeserializeHelper (filename);
			foreach(string da in dlist)
			{
				if (m_bbackwardcompatible)
				{
					string [] parsed = outputparser.ParseData(da, ' ');
					AddSpamFilter(parsed[2]);
				}
				else
				{
					AddSpamFilter(da);
				}
			}
		}
		private void ExportCatchAllUser(string filename)
		{
			// Stored as a one-element array so that it shares SerializeHelper with the other
			// exports.
			string [] cal = new string[1];
			cal[0] = GetCatchallUser();
			SerializeHelper(filename, cal);
		}
		private void ImportCatchAllUser(string filename)
		{
			// Only the first element is applied.
			string [] cal = DeserializeHelper(filename);
			SetCatchallUser(cal[0]);
		}

		//Some helper functions, to simplify the usage of MinonexServerRemote Object Serialization and
		//Deserialization.
		private void SerializeHelper(string filename, string [] list)
		{
			// The array is passed as a plain object and DeserializeHelper casts it back to
			// string[]. The members files hold an ArrayList instead, so they are read with
			// DeserializeFromFile directly.
			MinonexRemoteObject.SerializeToFile(filename, 
				(object)list);
		}

		private string [] DeserializeHelper(string filename)
		{
			return (string[])MinonexRemoteObject.DeserializeFromFile(filename);

		}

		private string GetXMLFileName(string exportpath, string filename)
		{
			// Joins with a backslash: "D:\bk" and "spamfilter.xml" give "D:\bk\spamfilter.xml".
			return string.Format("{0}\\{1}", exportpath, filename);
		}
		//Helper to create a proper format of arguments for export import.
		private string [] GetExportImportArg(string datafolderpath)
		{
			string[] strName;
			string strPath;
			string strUser;
			strPath = HomeDirectory() + "\\mail";
			string strCompleteUserName = m_site.AdminUserName;
			
			strName = strCompleteUserName.Split('@');
			strUser = strName[0];

			// Argument order for all four pre and post commands: site, mail home directory, data
			// folder, admin mailbox name, then the eight feature switches in Provision's order.
			// Unlike Provision, the switches are sent whatever the backend layout.
			string [] arglist = new string[]
				{
					m_site.Name,
					strPath,
					datafolderpath,
					strUser,
					((mailVSCConfig)config).EnableMailingLists?"1":"0",
					((mailVSCConfig)config).EnableDomainAliases?"1":"0",
					((mailVSCConfig)config).EnableDistributionLists?"1":"0",
					((mailVSCConfig)config).EnableSpamFilters?"1":"0",
					((mailVSCConfig)config).EnableUserAliases?"1":"0",
					((mailVSCConfig)config).EnableForwards?"1":"0",
					((mailVSCConfig)config).EnableAutoresponders?"1":"0",
					((mailVSCConfig)config).EnableWebAccess?"1":"0"
				};

			return arglist;
		}

		private bool IsExportImportAPIImplemented(string errmsg)
		{
			// Returns false only when the message contains this exact phrase, compared
			// case-sensitively. This is how Export and Import tell an unsupported pre or post
			// command apart from a real failure.
			string pat = "is not implemented by the mail vendor";
			if(errmsg.IndexOf(pat) == -1)
			{
				return true;
			}
			return false;
		}

	}
}
