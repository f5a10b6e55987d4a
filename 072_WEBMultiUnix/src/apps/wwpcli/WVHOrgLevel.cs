/*
 * Carries out organization-level site operations for a command-line client, reading their input
 * from an XML tree of EXMLNode elements and passing it to Backend.ProvEngine or a SiteObject. Each
 * public entry point first logs in to Backend with Operation.UserName and Operation.UserPass, then
 * hands the same root node to one worker method. The import and export workers share
 * _PrepareOrgEIData, which turns each "org" child into an ExportImportOptionsSite. Create and
 * update build service settings as Hashtables, and getnodehashtable converts typed "property"
 * children into those tables. No state is kept in fields, so calls can come in any order once
 * logged in.
 */
#region using
using System;
using System.Collections;
using Minonex;
using Minonex.WVH;
using Minonex.Client;
using LanmeFen.WVH;
using System.Xml.Schema;
#endregion

namespace Minonex.WinPro.CLI
{
/// <summary>
/// Summary description for OrganizationObject.
/// </summary>
public class OrganizationObject: IObjectOperations
{
    public OrganizationObject()
	{
	}
	/// <summary>
	/// Logs in before createsite, because createsite saves through SiteObject and needs the Backend
	/// session.
	/// </summary>
	public void Provision (EXMLNode root)
	{
		LocalLog.Log ("Inside Provision");
        Backend.LogIn(Operation.UserName, Operation.UserPass);
		LocalLog.Log("login done");
		createsite (root);
		LocalLog.Log("site created");
	}
	public void Destroy (EXMLNode root)
	{
        Backend.LogIn(Operation.UserName, Operation.UserPass);
		LocalLog.Log("login done");
		deleteSite (root);
		LocalLog.Log("site deleted");

	}
	public void UpdateItems (EXMLNode root)
	{
        Backend.LogIn(Operation.UserName, Operation.UserPass);
		LocalLog.Log("login done");
		UpdateItemsSite (root);
		LocalLog.Log("site updated");
	}
	public void GetInfo (EXMLNode root)
	{	
        Backend.LogIn(Operation.UserName, Operation.UserPass);
		LocalLog.Log("login done");
		getInfoSite (root);
	}
	public void Export (EXMLNode root)
	{
        Backend.LogIn(Operation.UserName, Operation.UserPass);
		LocalLog.Log("login done");
		exportSite (root);
		LocalLog.Log("site(s) Exported");
	}
	public void Import (EXMLNode root)
	{
        Backend.LogIn(Operation.UserName, Operation.UserPass);
		LocalLog.Log("login done");
		importSite (root);
		LocalLog.Log("site(s) Imported");
	}
	
	#region Import Export specific functions

	//*********Impoting Sites**************
	/// <summary>
	/// Desc: This function uses Backend.ProvEngine.ImportSites API for
	/// migrating the list of sites in xml presented under 'org' node
	/// </summary>
	public	void	importSite	(EXMLNode	root)
	{
		LocalLog.Log (" Creating import data structures");
		ExportImportOptionsSite[] eiso = _PrepareOrgEIData(root);
		LocalLog.Log("Invoking import API");
        Backend.ProvEngine.ImportSites(eiso);
	}
	
	//**********Exporting Sites**************
	/// <summary>
	/// Desc: This function migrates the list of sites in xml present under
	/// 'org' node to the configuration repository directory.
	/// </summary>
	public	void	exportSite	(EXMLNode	root)
	{
		LocalLog.Log (" Creating export data structures");
		ExportImportOptionsSite[] eiso = _PrepareOrgEIData(root);
		LocalLog.Log (" Invoking export API");
        Backend.ProvEngine.ExportSites(eiso);
	}
	
	
	//-----------Import/Export Physical functions-----
	private	ExportImportOptionsSite[]	_PrepareOrgEIData(EXMLNode	root)
	{
		//=============================================================
		// Loop all the org nodes...
		//
		EXMLNode[] orgnodes	=	root.GetElements("org");
		// Has one slot per "org" node, and entryCnt fills them in order, so every slot is set
		// before the return.
		ExportImportOptionsSite[]	eiso	=	new ExportImportOptionsSite[orgnodes.Length];
		
		Hashtable ht = new Hashtable();
		int	entryCnt	=	0;
		foreach(EXMLNode node	in	orgnodes)
		{
			//=============================================================
			// Hard coding service level options
			//
			SiteServiceOptions ssvco = new SiteServiceOptions();
			// Each site gets one WebHosting 2.0.0 service entry on pool 1 at the loopback address,
			// whatever the XML says.
			ssvco.ServiceName = "WebHosting";
			ssvco.ServiceVersion = "2.0.0";
			SiteServiceOptions[] ssvcoArr = new SiteServiceOptions[1];

			ht	=	getnodehashtable(node);
			// A missing ConfigOnly property leaves ht["ConfigOnly"] null, and
			// Convert.ToBoolean(null) gives false; WithAllUsers works the same way.
			ssvco.ConfigOnly	=	System.Convert.ToBoolean(ht["ConfigOnly"]);
			ssvco.PoolID		=	1;
			ssvco.Server		=	"127.0.0.1";
			
			// Convert.ToString(null) returns an empty string, so a missing ShortName or
			// ExportImportPath gives "" and not null.
			string sn = System.Convert.ToString(ht["ShortName"]);
			string ep = System.Convert.ToString(ht["ExportImportPath"]);
			ssvcoArr[0] = ssvco;
			ExportImportOptionsSite siteEiso = new ExportImportOptionsSite(sn, ep, ssvcoArr, false);
			siteEiso.WithAllUsers = System.Convert.ToBoolean(ht["WithAllUsers"]);
			siteEiso.WithAllServices = true;			
			
			eiso[entryCnt] = siteEiso;

			entryCnt++;
		}
		return	eiso;
	}
	#endregion //Import Export specific functions

	/// <summary>
	/// Reads the generalinfo, admin and service children of root, builds a new SiteObject from a
	/// template, adds IP settings to the service config and saves it.
	/// </summary>
	public void createsite (EXMLNode root)
	{
		EXMLNode gen_data = root.GetElement("generalinfo");
		EXMLNode admin_data = root.GetElement("admin");
		
		SiteData siteinput = new SiteData(gen_data);
		siteinput.AdministrativeAccess = true;
		siteinput.EnableServices = true;
		
		UserData useradmin = new UserData(admin_data);
		useradmin.Enabled = true;

		string templatename = Operation.GetPropertyValue(gen_data,"TemplateName");
		SiteObject org = new SiteObject(templatename,siteinput,useradmin);

		EXMLNode svc = root.GetElement("service");
		string type = Operation.GetPropertyValue(svc,"Type");
		string ip = "";
		bool isipbased;
		bool autoIP = true;
		// The Type match ignores case, so "NameBased" and "namebased" both choose name-based
		// hosting; a value that is neither type throws MissingPropertyException.
		if(type.ToLower() == "namebased")
		{
			isipbased = false;
		}
		else if(type.ToLower() == "ipbased")
		{
			isipbased = true;
			string ipselection = Operation.GetPropertyValue(svc,"IPSelection");
			// IP-based hosting needs an IPSelection property; without one the site is not created.
			if(ipselection == null)
			{
				throw new MissingPropertyException();
			}
			if(ipselection.ToLower()=="auto")
			{
				autoIP = false;
			}
			else
			{
				ip = ipselection.ToString();
			}
		}
		else
		{
			throw new MissingPropertyException();
		}

		string servicename = svc.GetAttribute("name");
		string serviceversion = svc.GetAttribute("version");

		// The three Add calls below need a table that does not already hold these keys, since
		// Hashtable.Add throws ArgumentException on a duplicate key.
		Hashtable ht = org.GetServiceConfig(servicename,serviceversion);
	
		ht.Add("IPSelection",autoIP);
		ht.Add("IsIpbased",isipbased);
		ht.Add("ip",ip);
		org.SetServiceConfig(servicename,serviceversion,ht);
		
		org.Save();
	}

	public void deleteSite (EXMLNode root)
	{
		string shortname = Operation.GetPropertyValue(root,"ShortName");
		OUKey shortkey = new OUKey(shortname);

        Backend.ProvEngine.DeleteSite(shortkey, true);
	}

	/// <summary>
	/// Prints the site's general fields, then each service's config and each component's config, to
	/// the console.
	/// </summary>
	public void getInfoSite (EXMLNode root)
	{
		string shortname = Operation.GetPropertyValue(root,"ShortName");
		OUKey site = new OUKey(shortname);
		SiteInfo info = new SiteInfo();
        info = Backend.ProvEngine.GetSiteInfo(site);

		SiteData info_gen = info.Site;
		Hashtable ht = new Hashtable();
		ht.Add("displayname",info_gen.DisplayName);
		ht.Add("domain",info_gen.Name);
		ht.Add("shortname",info_gen.ShortName);
		ht.Add("contactname",info_gen.ContactName);
		ht.Add("email",info_gen.ContactEmail);
		ht.Add("phone",info_gen.ContactPhone);

		Console.WriteLine("*********general Site Info**********");
		Operation.writeOutPut(ht);
		
		Console.WriteLine("*********   Service Info   **********");
		foreach(VirtualServiceInfo servicevirtual in info.Services)
		{
			Hashtable svcht = new Hashtable();
			// The service config is cast straight to Hashtable; any other type would throw
			// InvalidCastException here.
			svcht = (Hashtable)servicevirtual.Data.config;
			Console.WriteLine (servicevirtual.Name);
			Operation.writeOutPut(svcht);
			for(int j=0;j<servicevirtual.VirtualServiceComponents.Length;j++)
			{
				Console.WriteLine("*********   Component Info   **********");
				Hashtable svcompht = new Hashtable();
				svcompht = (Hashtable)servicevirtual.VirtualServiceComponents[j].config;
				
				// These two entries are dropped from the component table before printing, so they
				// never reach the output.
				if(svcompht.Contains("AnonymousUserPassword"))
				{
					svcompht.Remove("AnonymousUserPassword");
				}
				if(svcompht.Contains("CPUrl"))
				{
					svcompht.Remove("CPUrl");
				}
				// A component holding PowerToolList prints only that list, one "[n]" line per
				// entry, and none of its other keys.
				if(svcompht.ContainsKey("PowerToolList"))
				{
					int[] powertoollist = (int[]) svcompht["PowerToolList"];
					Console.WriteLine("PowerToolList");
					for(int k=0;k<powertoollist.Length;k++)
					{
						Console.WriteLine("["+powertoollist[k]+"]");
					}
				}
				else
				{
					Operation.writeOutPut(svcompht);
				}
			}
		}
	}

	/// <summary>
	/// Copies contact details from the XML onto the existing site, replaces the service config with
	/// the service's generalinfo properties, then adds, merges or removes each ServiceComponent
	/// according to its enabled attribute.
	/// </summary>
	public void UpdateItemsSite (EXMLNode root)
	{
		try
		{
			EXMLNode gen_data = root.GetElement("generalinfo");
			string shortname = Operation.GetPropertyValue(gen_data,"ShortName");
			EXMLNode admin_data = root.GetElement("admin");

			// Any exception raised while touching gen_data or admin_data is logged and turned into
			// MissingPropertyException.
			try
			{
				if(gen_data.ToString() != "")
					admin_data.ToString();
			}
			catch
			{
				LocalLog.Log (string.Format("tag generalinfo or admin is abscent"));
				throw new MissingPropertyException();
			}
			SiteData siteinput = new SiteData(gen_data);
			UserData useradmin = new UserData(admin_data);

			string templatename = Operation.GetPropertyValue(gen_data,"TemplateName");
			SiteObject org = new SiteObject(shortname);

			// Set General Site Info
			SiteInfo siteinfo = new SiteInfo();
            siteinfo = Backend.ProvEngine.GetSiteInfo(new OUKey(shortname));
			SiteData sitedata = new SiteData();
			sitedata = GetxmlSiteData(gen_data);
			// Only the three contact fields come from the XML; every other field of the fetched
			// site data is written back unchanged.
			siteinfo.Site.ContactEmail = sitedata.ContactEmail;
			siteinfo.Site.ContactPhone = sitedata.ContactPhone;
			siteinfo.Site.ContactName = sitedata.ContactName;
            Backend.ProvEngine.SetSiteData(new OUKey(shortname), siteinfo.Site);

			// Set Service and Service Components
			EXMLNode svc = root.GetElement("service");
			string servicename = svc.GetAttribute("name");
			string serviceversion = svc.GetAttribute("version");

			Hashtable svchash = org.GetServiceConfig(servicename,serviceversion);

			EXMLNode svcdata = svc.GetElement("generalinfo");
			Hashtable svcxmlhash	=	getnodehashtable(svcdata);
			// The service config is set to exactly the properties under the service's generalinfo
			// node.
			org.SetServiceConfig(servicename,serviceversion,svcxmlhash);
			org.Save();

			EXMLNode[] svccomps	=	svc.GetElements("ServiceComponent");
			foreach(EXMLNode temp in svccomps)
			{
				string svc_comp_name = temp.GetAttribute("name");
				string svc_comp_version = temp.GetAttribute("version");
				Hashtable svc_comp_hash	=	getnodehashtable(temp);
				string svc_comp_enabled	=	temp.GetAttribute("enabled");

				// "1" adds or merges the component, "0" removes it, and any other value, or no
				// attribute at all, leaves the component as it is.
				if(svc_comp_enabled == "1")
				{	
					// to be enabled
					bool flag = checkifsvcPresent(siteinfo,svc_comp_name);
					if(flag)
					{
						// present earlier and also configured
						Hashtable new_svc_comp_hash_new = org.GetServiceComponentConfig(servicename,serviceversion,svc_comp_name,svc_comp_version);
						// An existing component is merged only when its current config has
						// entries; an empty config leaves it unchanged.
						if(new_svc_comp_hash_new.Count > 0)
						{
							// GetFinalTable changes new_svc_comp_hash_new in place, so the return
							// value is not needed for the save below.
							GetFinalTable(svc_comp_hash,new_svc_comp_hash_new);
							org.SetServiceComponentConfig(servicename,serviceversion,svc_comp_name,svc_comp_version,new_svc_comp_hash_new);
							org.Save();
						}
					}
					else
					{
						// not present earlier
						org.AddServiceComponent(servicename,serviceversion,svc_comp_name,svc_comp_version,svc_comp_hash);
						org.Save();
					}
				}
				else if(svc_comp_enabled == "0")
				{	
					// to be disabled
					org.RemoveServiceComponent(servicename,serviceversion,svc_comp_name,svc_comp_version);
					org.Save();
				}	
			}
		}
		catch(MissingPropertyException)
		{
			throw new MissingPropertyException();
		}
		catch(Exception)
		{
			throw;
		}
	}

	/// <summary>
	/// Builds a fresh SiteData holding only the contact fields and DisplayName, with DisplayName
	/// placed in Name.
	/// </summary>
	public SiteData GetxmlSiteData(EXMLNode sitexmlinfo)
	{
		SiteData sitedata = new SiteData();

		sitedata.ContactEmail = Operation.GetPropertyValue(sitexmlinfo,"ContactEmail");
		sitedata.ContactPhone = Operation.GetPropertyValue(sitexmlinfo,"ContactPhone");
		sitedata.ContactName = Operation.GetPropertyValue(sitexmlinfo,"ContactName");
		sitedata.Name = Operation.GetPropertyValue(sitexmlinfo,"DisplayName");

		return sitedata;
	}

	/// <summary>
	/// Maps each "property" child to a name and typed value chosen by its lower-cased type
	/// attribute; for example type "System.Int32[]" with text "1,2,3" gives int[] {1,2,3}.
	/// </summary>
	public Hashtable getnodehashtable(EXMLNode root)
	{
		Hashtable ht = new Hashtable();
		EXMLNode[] childnodes = root.GetElements("property");
		object value = new object();
		foreach(EXMLNode temp in childnodes)
		{
			string type = temp.GetAttribute("type").ToLower();
			switch(type)
			{
				case "string":
					value = System.Convert.ToString(temp.Text);
					break;
				case "system.double":
					value = System.Convert.ToDouble(temp.Text);
					break;
				case "system.boolean":
					value = System.Convert.ToBoolean(temp.Text);
					break;
				case "system.int":
					// "system.int" converts to a 16-bit value, so text above 32767 throws
					// OverflowException.
					value = System.Convert.ToInt16(temp.Text);
					break;
				case "system.int32":
					value = System.Convert.ToInt32(temp.Text);
					break;
				case "system.int32[]":
					string[] arr_elements = temp.Text.Split(',');
					int[] values = new int[arr_elements.Length];
					for(int i=0;i<arr_elements.Length;i++)
					{
						values[i] = System.Convert.ToInt32(arr_elements[i]);
					}
					value = values;
					break;
				default:
					// An unknown type still adds its name, with a null value.
					value = null;
					break;
			}
			// Two properties with the same name make Hashtable.Add throw ArgumentException.
			ht.Add(temp.GetAttribute("name"),value);
		}
		return ht;
	}

	/// <summary>
	/// Looks for the component name in every service of the site, not only one service, and stops
	/// at the first match.
	/// </summary>
	public bool checkifsvcPresent(SiteInfo si,string CompName)
	{
		foreach(VirtualServiceInfo svs in si.Services)
		{
			for(int i=0;i<svs.VirtualServiceComponents.Length;i++)
			{
				if(svs.VirtualServiceComponents[i].ComponentName == CompName)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the lower-cased type of the last property whose name matches, or "" if none matches.
	/// </summary>
	public string gettype(EXMLNode root,string propertyname)
	{
		string type = "";
		EXMLNode[] childnodes = root.GetElements("property");
		foreach(EXMLNode temp in childnodes)
		{
			if(temp.GetAttribute("name") == propertyname)
			{
				type = temp.GetAttribute("type").ToLower();
			}
		}
		return type;
	}

	/// <summary>
	/// For each key found in both tables whose values differ, puts the xml value into config; keys
	/// found only in xml are skipped, and config itself is changed and returned.
	/// </summary>
	public Hashtable GetFinalTable(Hashtable xml,Hashtable config)
	{
		IDictionaryEnumerator ide = config.GetEnumerator();
		IDictionaryEnumerator iden = xml.GetEnumerator();
		while(iden.MoveNext())
		{
			// Equals is called on the config value, so a null value stored in config under a
			// shared key throws NullReferenceException.
			if(config.ContainsKey(iden.Key))
				if(!(config[iden.Key].Equals(iden.Value)))
        			config[iden.Key] = xml[iden.Key];
		}
		return config;
	}
}
}
