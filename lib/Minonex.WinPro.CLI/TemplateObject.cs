/*
 * Runs the command-line template operations: Provision, Destroy, UpdateItems and GetInfo each pass
 * the XML to one worker method, and Export and Import throw UsageException. Each worker checks
 * TemplateType and Name through IsReseller and Required before logging in, so bad input fails
 * without reaching the back end. Create and update fill the service list through SetServices,
 * which finds or adds each service named in the XML, merges its values over the stored config and
 * calls SetComponents in the same way for that service's components. The reseller flag chooses
 * both the plan class and the engine call.
 */
using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.Client;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// The command-line tools' "template": a site template (TemplateType org) or reseller
	/// template (TemplateType reseller) of the login, as sites and resellers are made from.
	/// To add or update one, the XML's generalinfo holds its TemplateType, Name, Description
	/// and Enabled; each service element (name, version, optional pool) holds the service's
	/// config as typed properties in its generalinfo and, for capacity sold with a reseller
	/// template, amounts as properties with a quota attribute; each ServiceComponent element
	/// (name, version, enabled="0" to take it off) holds the component's config. To get its
	/// info or delete it, the root holds its TemplateType and Name. Templates are not exported
	/// or imported.
	/// </summary>
	public class TemplateObject : IObjectOperations
	{
		public TemplateObject()
		{
		}

		public void Provision(EXMLNode root)
		{
			LocalLog.Log("Inside Provision");
			createTemplate(root);
			LocalLog.Log("template created");
		}

		public void Destroy(EXMLNode root)
		{
			deleteTemplate(root);
			LocalLog.Log("template deleted");
		}

		public void UpdateItems(EXMLNode root)
		{
			updateTemplate(root);
			LocalLog.Log("template updated");
		}

		public void GetInfo(EXMLNode root)
		{
			getInfoTemplate(root);
		}

		/// <summary>
		/// Both Export and Import throw before reading the XML, so templates can be neither
		/// exported nor imported.
		/// </summary>
		public void Export(EXMLNode root)
		{
			throw new UsageException();
		}

		public void Import(EXMLNode root)
		{
			throw new UsageException();
		}

		public void createTemplate(EXMLNode root)
		{
			// TemplateType and Name are read from generalinfo here, whereas deleteTemplate and
			// getInfoTemplate read them from the root.
			EXMLNode gen_data = root.GetElement("generalinfo");
			bool reseller = IsReseller(gen_data);
			// The value is not used here; the check only makes a missing Name fail before the
			// login.
			Required(gen_data, "Name");
			Backend.LogIn(Operation.UserName, Operation.UserPass);
			LocalLog.Log("login done");

			PlanDefInfo plan;
			if (reseller)
			{
				plan = new ResellerPlanInfo();
				plan.Plan = new ResellerPlanData(gen_data);
			}
			else
			{
				plan = new SitePlanInfo();
				plan.Plan = new PlanDefData(gen_data);
			}
			// SetServices builds an ArrayList from the current array, and an ArrayList cannot be
			// built from null, so a new plan starts with an empty array.
			plan.ServicePlanConfigs = new ServicePlanConfigInfo[0];
			SetServices(plan, root);

			if (reseller)
				Backend.ProvEngine.AddResellerTemplate((ResellerPlanInfo) plan);
			else
				Backend.ProvEngine.AddSiteTemplate((SitePlanInfo) plan);
		}

		public void deleteTemplate(EXMLNode root)
		{
			bool reseller = IsReseller(root);
			PlanDefKey key = new PlanDefKey(Required(root, "Name"));
			Backend.LogIn(Operation.UserName, Operation.UserPass);
			LocalLog.Log("login done");
			if (reseller)
				Backend.ProvEngine.DeleteResellerTemplate(key);
			else
				Backend.ProvEngine.DeleteSiteTemplate(key);
		}

		public void getInfoTemplate(EXMLNode root)
		{
			bool reseller = IsReseller(root);
			PlanDefInfo plan = Load(reseller, Required(root, "Name"));

			Hashtable ht = new Hashtable();
			ht.Add("name", plan.Plan.Name);
			ht.Add("description", plan.Plan.Description);
			ht.Add("enabled", plan.Plan.Enabled);
			Console.WriteLine("*********general Template Info**********");
			Operation.writeOutPut(ht);

			Console.WriteLine("*********   Service Info   **********");
			// For each service, prints its name and readable config, then a header, name and
			// config for each of its components.
			foreach (ServicePlanConfigInfo service in plan.ServicePlanConfigs)
			{
				Console.WriteLine(service.ServicePlanConfig.Name);
				Operation.writeOutPut(Readable(reseller, service.ServicePlanConfig, service.ServicePlanConfig.config));
				foreach (ServiceComponentPlanConfigData component in service.ServiceComponentPlanConfigs)
				{
					Console.WriteLine("*********   Component Info   **********");
					Console.WriteLine(component.ComponentName);
					Operation.writeOutPut(Readable(reseller, service.ServicePlanConfig, component.config));
				}
			}
		}

		/// <summary>A site template's config as it is; a reseller template's amounts by quota type name.</summary>
		private static Hashtable Readable(bool reseller, ServicePlanConfig service, EDictionary config)
		{
			// The cast works only if the stored config object is a Hashtable.
			if (!reseller)
				return (Hashtable) config;
			Hashtable amounts = new Hashtable();
			// Each quota becomes one entry keyed by its quota type's name, holding its limit or,
			// when not finite, the text "Unlimited". The indexer replaces an entry whose name is
			// repeated instead of throwing.
			foreach (QuotaData quota in Catalogue.Quotas(Catalogue.Service(service.Name, service.Version), config))
				amounts[quota.quotaTypeData.name] = quota.isFinite ? (object) quota.limit : "Unlimited";
			return amounts;
		}

		/// <summary>
		/// Sets the Description and Enabled the XML gives, and the services' and components'
		/// configs as in createTemplate; the rest of the template stays.
		/// </summary>
		public void updateTemplate(EXMLNode root)
		{
			// The template is loaded first, only the parts the XML gives are changed, and then the
			// whole object is written back.
			EXMLNode gen_data = root.GetElement("generalinfo");
			bool reseller = IsReseller(gen_data);
			PlanDefInfo plan = Load(reseller, Required(gen_data, "Name"));

			string description = Operation.GetPropertyValue(gen_data, "Description");
			// Only an absent Description is skipped; an empty one is applied as empty.
			if (description != null)
				plan.Plan.Description = description;
			// Enabled is parsed by building a separate PlanDefData from generalinfo, so it is read
			// the same way as when the template is created.
			if (Operation.GetPropertyValue(gen_data, "Enabled") != null)
				plan.Plan.Enabled = new PlanDefData(gen_data).Enabled;
			// SetServices never removes a service, so services missing from the XML stay as they
			// were loaded.
			SetServices(plan, root);

			if (reseller)
				Backend.ProvEngine.SetResellerTemplateInfo((ResellerPlanInfo) plan);
			else
				Backend.ProvEngine.SetSiteTemplateInfo((SitePlanInfo) plan);
		}

		/// <summary>
		/// Logs in on every call, then fetches the template by a key built from its name.
		/// </summary>
		private static PlanDefInfo Load(bool reseller, string name)
		{
			Backend.LogIn(Operation.UserName, Operation.UserPass);
			LocalLog.Log("login done");
			if (reseller)
				return Backend.ProvEngine.GetResellerTemplateInfo(new PlanDefKey(name));
			return Backend.ProvEngine.GetSiteTemplateInfo(new PlanDefKey(name));
		}

		/// <summary>Sets in the template each service of the XML: its config, its components.</summary>
		private void SetServices(PlanDefInfo plan, EXMLNode root)
		{
			// Starts from the plan's current services: existing ones are changed in place, and new
			// ones are appended in XML order.
			ArrayList services = new ArrayList(plan.ServicePlanConfigs);
			foreach (EXMLNode svc in root.GetElements("service"))
			{
				string servicename = svc.GetAttribute("name");
				string serviceversion = svc.GetAttribute("version");
				ServiceInfo known = Catalogue.Service(servicename, serviceversion);

				ServicePlanConfigInfo service = null;
				// Matches the name ignoring case and the version exactly; the loop does not stop
				// at a match, so with duplicates the last one wins.
				foreach (ServicePlanConfigInfo s in services)
				{
					if (String.Compare(s.ServicePlanConfig.Name, known.Service.Name, true) == 0 && s.ServicePlanConfig.Version == known.Service.Version)
						service = s;
				}
				// A service the template lacks is seeded from the catalogue, whose spelling of the
				// name and version is used rather than the XML's, with empty config and
				// components.
				if (service == null)
				{
					service = new ServicePlanConfigInfo();
					service.ServiceID = known.ServiceID;
					service.Name = known.Name;
					service.ServicePlanConfig = new ServicePlanConfig();
					service.ServicePlanConfig.ServiceID = known.ServiceID;
					service.ServicePlanConfig.Name = known.Service.Name;
					service.ServicePlanConfig.Version = known.Service.Version;
					service.ServicePlanConfig.config = new EDictionary();
					service.ServiceComponentPlanConfigs = new ServiceComponentPlanConfigData[0];
					services.Add(service);
				}

				string pool = svc.GetAttribute("pool");
				if (pool != null)
					service.ServicePlanConfig.DefaultPoolName = pool;
				EDictionary config = service.ServicePlanConfig.config;
				EXMLNode svcdata = svc.GetElement("generalinfo");
				// Values from generalinfo overwrite keys of the same name; keys the XML leaves out
				// keep their old values.
				if (svcdata != null)
					Merge(config, new OrganizationObject().getnodehashtable(svcdata));
				foreach (EXMLNode property in svc.GetElements("property"))
				{
					string quota = property.GetAttribute("quota");
					if (property.Text == "")
					{
						LocalLog.Log(String.Format("Could not obtain value for {0}.", quota));
						throw new MissingPropertyException();
					}
					double amount = Convert.ToDouble(property.Text);
					// The quota is resolved against this service's catalogue entry, and the amount
					// is stored as a double under the key QuotaKey returns; for example, text "50"
					// stores 50.0.
					config[Catalogue.QuotaKey(Catalogue.Quota(known, quota, amount))] = amount;
				}
				SetComponents(service, known, svc);
			}
			plan.ServicePlanConfigs = (ServicePlanConfigInfo[]) services.ToArray(typeof(ServicePlanConfigInfo));
		}

		private void SetComponents(ServicePlanConfigInfo service, ServiceInfo known, EXMLNode svc)
		{
			ArrayList components = new ArrayList(service.ServiceComponentPlanConfigs);
			foreach (EXMLNode temp in svc.GetElements("ServiceComponent"))
			{
				ServiceComponentData sc = Catalogue.Component(known, temp.GetAttribute("name"), temp.GetAttribute("version"));
				ServiceComponentPlanConfigData component = null;
				foreach (ServiceComponentPlanConfigData c in components)
				{
					if (String.Compare(c.ComponentName, sc.ComponentName, true) == 0 && c.ComponentVersion == sc.ComponentVersion)
						component = c;
				}

				// enabled="0" removes the matched component and skips its config; if nothing
				// matched, Remove gets null and removes nothing. Any other value, or no attribute,
				// keeps or adds the component.
				if (temp.GetAttribute("enabled") == "0")
				{
					components.Remove(component);
					continue;
				}
				// A new component takes its IDs, names, version and display name from the
				// catalogue entry.
				if (component == null)
				{
					component = new ServiceComponentPlanConfigData();
					component.ServiceComponentID = sc.ServiceComponentID;
					component.ComponentID = sc.ComponentID;
					component.ComponentName = component.Name = sc.ComponentName;
					component.ComponentVersion = component.Version = sc.ComponentVersion;
					component.DisplayName = sc.DisplayName;
					component.config = new EDictionary();
					components.Add(component);
				}
				// The component's config comes from the ServiceComponent element itself and is
				// merged over existing values.
				Merge(component.config, new OrganizationObject().getnodehashtable(temp));
			}
			service.ServiceComponentPlanConfigs = (ServiceComponentPlanConfigData[]) components.ToArray(typeof(ServiceComponentPlanConfigData));
		}

		private static void Merge(EDictionary config, Hashtable values)
		{
			foreach (DictionaryEntry entry in values)
				config[entry.Key] = entry.Value;
		}

		/// <summary>Whether the TemplateType property names a reseller template ("reseller") or a site template ("org").</summary>
		private static bool IsReseller(EXMLNode node)
		{
			// Case does not matter, so "Reseller" and "ORG" are accepted; a missing value already
			// fails in Required.
			string type = Required(node, "TemplateType").ToLower();
			// An unknown type logs the bad value and throws the same exception as a missing one.
			if (type != "reseller" && type != "org")
			{
				LocalLog.Log(String.Format("TemplateType must be org or reseller, not {0}.", type));
				throw new MissingPropertyException();
			}
			return type == "reseller";
		}

		private static string Required(EXMLNode node, string propertyname)
		{
			string value = Operation.GetPropertyValue(node, propertyname);
			if (value == null || value == "")
			{
				LocalLog.Log(String.Format("Could not obtain value for {0}.", propertyname));
				throw new MissingPropertyException();
			}
			return value;
		}
	}
}
