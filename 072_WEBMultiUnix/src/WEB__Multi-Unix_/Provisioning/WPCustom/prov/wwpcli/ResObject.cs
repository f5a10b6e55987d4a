/*
 * Creates, deletes, reports on and updates resellers on a provisioning backend, driven by XML
 * nodes. Every interface operation logs in with the credentials held by Operation before any
 * backend call. Provision, Destroy, UpdateItems and GetInfo each hand the node to a lowercase
 * helper, which reads values through Operation.GetPropertyValue. Reporting writes general details,
 * per-service and per-component quotas, and usage totals to the console. Updating copies contact
 * fields from the XML onto the fetched reseller record, then adds or revokes WebHosting capacity
 * depending on an "add" attribute.
 */
using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.Client;

namespace Minonex.WinPro.CLI
{
	public class ResObject : IObjectOperations
	{
		#region IObjectOperations Members
		public ResObject()
		{
	
		}

		#region IObjectOperations Members

		/// <summary>
		/// Expects a node with "generalinfo" and "admin" children, which createReseller turns into
		/// the reseller and its administrator.
		/// </summary>
		public void Provision(LanmeFen.WVH.EXMLNode root)
		{
			LocalLog.Log("Inside Provision");
			LocalLog.Log("login done");
			createReseller(root);
			LocalLog.Log("reseller created");
		}

		public void Destroy(LanmeFen.WVH.EXMLNode root)
		{
			LocalLog.Log("login done");
			deleteReseller(root);
			LocalLog.Log("reseller deleted");
		}

		public void UpdateItems(LanmeFen.WVH.EXMLNode root)
		{
			LocalLog.Log("Update started");
			UpdateResellerItems(root);
			LocalLog.Log("Update done");


		}

		public void GetInfo(LanmeFen.WVH.EXMLNode root)
		{
			getInfoReseller(root);
		}

		/// <summary>
		/// Export and Import only log in and log; neither reads the node.
		/// </summary>
		public void Export(LanmeFen.WVH.EXMLNode root)
		{
			Backend.LogIn(Operation.UserName, Operation.UserPass); //Login into winpro 
			LocalLog.Log("login done");
		}

		public void Import(LanmeFen.WVH.EXMLNode root)
		{
			Backend.LogIn(Operation.UserName, Operation.UserPass); //Login into winpro 
			LocalLog.Log("login done");
		}

		#endregion

		#endregion

		/// <summary>
		/// Builds the reseller from the template named in generalinfo's TemplateName property, with
		/// the admin user enabled and administrative access and services switched on, then persists
		/// it through Save.
		/// </summary>
		public void createReseller(LanmeFen.WVH.EXMLNode root)
		{
			EXMLNode node1 = root.GetElement("generalinfo");
			EXMLNode node2 = root.GetElement("admin");
			ResellerData resData;
			UserData usrData;

			resData = new ResellerData(node1);
			usrData = new UserData(node2);
			usrData.Enabled = true;
			string templatename = Operation.GetPropertyValue(node1, "TemplateName");
			Backend.LogIn(Operation.UserName, Operation.UserPass); //Login into winpro 								
			ResellerObject resObj = new ResellerObject(templatename, resData, usrData);
			resData.AdministrativeAccess = true;
			resData.EnableServices = true;
			resObj.Save();
		}

		public void deleteReseller(LanmeFen.WVH.EXMLNode root)
		{

			// The reseller is found by its ShortName property alone.
			string shortname = Operation.GetPropertyValue(root, "ShortName");
			Backend.LogIn(Operation.UserName, Operation.UserPass); //Login into winpro 
			Backend.ProvEngine.DeleteReseller(new Minonex.WVH.OUKey(shortname),true);
		}
		
		/// <summary>
		/// Reads ShortName from the node and prints the reseller's details, per-service quotas,
		/// per-component quotas and overall usage totals, in that order.
		/// </summary>
		public void getInfoReseller(LanmeFen.WVH.EXMLNode root)
		{
			string shortname = Operation.GetPropertyValue(root, "ShortName");
			ResellerInfo resInfo = new ResellerInfo();
			Backend.LogIn(Operation.UserName, Operation.UserPass);
			try
			{
				// On failure the error is only logged, so resInfo stays the empty ResellerInfo
				// created above and execution carries on.
				resInfo = Backend.ProvEngine.GetResellerInfo(new Minonex.WVH.OUKey(shortname));
			}
			catch (Exception ex)
			{
				LocalLog.Log(String.Format("Could not obtain reseller info. Please verify the shortname.{0}", ex.Message));
			}

			EDictionary usageReport = Backend.ProvEngine.GetResellerUsageSummary(new Minonex.WVH.OUKey(shortname));
			ResellerServiceInfo[] resServ = Backend.ProvEngine.GetResellerCapacity(new Minonex.WVH.OUKey(shortname), null);
			ResellerData resData = resInfo.Reseller;
			Hashtable generalInfo = new Hashtable();
			generalInfo.Add("displayname", resData.DisplayName);
			generalInfo.Add("domain", resData.Name);
			generalInfo.Add("shortname", resData.ShortName);
			generalInfo.Add("contactname", resData.ContactName);
			generalInfo.Add("email", resData.ContactEmail);
			generalInfo.Add("phone", resData.ContactPhone);
			Console.WriteLine("*********general Reseller Info**********");
			Operation.writeOutPut(generalInfo);

			Console.WriteLine("*********   Service Info   **********");

			foreach (ResellerServiceInfo resS in resServ)
			{
				Hashtable serviceInfo = new Hashtable();
				serviceInfo = (Hashtable)resS.Data.config;
				Console.WriteLine(resS.Name);
				Operation.writeOutPut(serviceInfo);
				Console.WriteLine("");
				for (int i = 0; i < resS.Quotas.Length; i++)
				{
					object limit = resS.Quotas[i].limit;
					// A quota whose isFinite is false prints "Unlimited" instead of its numeric
					// limit, e.g. "Disk->  sold 5, limit Unlimited, usage 2".
					if (resS.Quotas[i].isFinite.ToString() == "False")
					{
						limit = "Unlimited";
					}
					Console.WriteLine(resS.Quotas[i].quotaTypeData.name + "->  sold " + resS.Quotas[i].subAllocated + ", limit " + limit + ", usage " + resS.Quotas[i].usage);
				}
				Console.WriteLine("");

				Console.WriteLine("*********   Component Info   *********");
				for (int j = 0; j < resS.ServiceComponents.Length; j++)
				{
					Hashtable compInfo = new Hashtable();
					compInfo = (Hashtable)resS.ServiceComponents[j].config;
					// Components are numbered by their position in ServiceComponents, starting at
					// [0].
					Console.WriteLine("[" + j + "] Component " + resS.ServiceComponents[j].UID);

					for (int k = 0; k < resS.ServiceComponents[j].Quotas.Length; k++)
					{
						object limit = resS.ServiceComponents[j].Quotas[k].limit;
						if (resS.ServiceComponents[j].Quotas[k].isFinite.ToString() == "False")
						{
							limit = "Unlimited";
						}
						Console.WriteLine(resS.ServiceComponents[j].Quotas[k].quotaTypeData.name + "->  sold " + resS.ServiceComponents[j].Quotas[k].subAllocated + ", limit " + limit + ", usage " + resS.ServiceComponents[j].Quotas[k].usage);
					}
					Console.WriteLine("");
				}
			}

			Hashtable usage = new Hashtable();
			// The usage summary is used as a Hashtable, and its "resellers" entry is removed
			// before printing, so a remaining key "domains" with value 3 prints "Total domains
			// created : [3]".
			usage = (Hashtable)usageReport;
			usage.Remove(usage["resellers"]);
			usage.Remove("resellers");
			IDictionaryEnumerator myEnumerator = usage.GetEnumerator();
			while (myEnumerator.MoveNext())
			{
				Console.WriteLine("Total " + myEnumerator.Key + " created : [" + myEnumerator.Value + "]");
			}
		}

		/// <summary>
		/// Requires "generalinfo" and "service" children. It updates contact fields first and then
		/// capacity, so a bad quota value fails only after the contact data has already been saved.
		/// </summary>
		public void UpdateResellerItems(LanmeFen.WVH.EXMLNode root)
		{
			try
			{
				EXMLNode node = root.GetElement("generalinfo");
				EXMLNode resnode = root.GetElement("service");
				try
				{
					// If either lookup yields null, ToString throws, and the catch turns that into
					// a log entry and a MissingPropertyException.
					if (node.ToString() == "" || resnode.ToString() == "")
					{
					}

				}
				catch
				{
					LocalLog.Log(String.Format("tag generalinfo or service is abscent", new Object[] {}));
					throw new MissingPropertyException();
				}

				string shortname = Operation.GetPropertyValue(node, "ShortName");
				ResellerInfo resInfo = new ResellerInfo();
				ResellerData resData = new ResellerData();
				Backend.LogIn(Operation.UserName, Operation.UserPass); //Logi into winpro 				
				try
				{
					resInfo = Backend.ProvEngine.GetResellerInfo(new Minonex.WVH.OUKey(shortname));
				}
				catch (Exception ex)
				{
					LocalLog.Log(String.Format("Could not obtain reseller info. Please verify the shortname.{0}", ex.Message));
				}

				Backend.ProvEngine.GetResellerCapacity(new Minonex.WVH.OUKey(shortname), null);
				resData = GetxmlResellerData(node);
				// Only these four contact fields come from the XML; all other reseller fields keep
				// the values read from the backend.
				resInfo.Reseller.ContactEmail = resData.ContactEmail;
				resInfo.Reseller.ContactPhone = resData.ContactPhone;
				resInfo.Reseller.ContactName = resData.ContactName;
				resInfo.Reseller.DisplayName = resData.DisplayName;
				Backend.ProvEngine.SetResellerData(new Minonex.WVH.OUKey(shortname), resInfo.Reseller);
				ResellerObject resObj = new ResellerObject(shortname);
				Hashtable htService  = new Hashtable();

				//*********************changing the service properties**************************
				Hashtable quotaNeeds = new Hashtable();
				// Service name, version and pool are fixed here and reused in the add and revoke
				// calls below.
				resObj.GetCapacity("WebHosting", "2.0.0", "Base Pool");
				EXMLNode[] node1 = resnode.GetElements("property");
				string add = resnode.GetAttribute("add");

				foreach (EXMLNode subnode in node1)
				{
					string name = subnode.GetAttribute("quota");

					if( subnode.Text.Equals(""))
					{
						LocalLog.Log(String.Format("Could not obtain value for {0}.", name));
						throw new MissingPropertyException();
					}
					quotaNeeds[name]=Convert.ToDouble(subnode.Text);
				}

				// Only the exact value "1" adds capacity; any other value, or a missing attribute,
				// revokes it.
				if (add=="1")
				{
					resObj.AddCapacity("WebHosting","2.0.0",quotaNeeds,"Base Pool");
				}
				else
				{
					resObj.RevokeCapacity("WebHosting","2.0.0",quotaNeeds,"Base Pool");
				}
				resObj.EnableControlPanel = true;
				resObj.Save();

			}
			catch (MissingPropertyException)
			{
				// MissingPropertyException is rethrown as a new instance, while any other
				// exception is rethrown unchanged with its stack trace.
				throw new MissingPropertyException();
			}
			catch (Exception)
			{
				throw;
			}


		}
		/// <summary>
		/// Reads only the four contact properties; every other ResellerData field keeps its
		/// default.
		/// </summary>
		public ResellerData GetxmlResellerData (EXMLNode resxmlinfo)
		{
			ResellerData resData = new ResellerData();

			resData.ContactEmail = Operation.GetPropertyValue(resxmlinfo, "ContactEmail");
			resData.ContactPhone = Operation.GetPropertyValue(resxmlinfo, "ContactPhone");
			resData.ContactName = Operation.GetPropertyValue(resxmlinfo, "ContactName");
			resData.DisplayName = Operation.GetPropertyValue(resxmlinfo, "DisplayName");

			return resData;
		}
		
		/// <summary>
		/// Maps each property child's name attribute to its text. Hashtable.Add throws
		/// ArgumentException if two children share a name.
		/// </summary>
		public Hashtable getnodehashtable(EXMLNode root)
		{
			Hashtable ht = new Hashtable();

			EXMLNode[] node = root.GetElements("property");
			foreach (EXMLNode subnode in node)
			{
				ht.Add(subnode.GetAttribute("name"), subnode.Text);

			}
			return ht;
		}
	}
}
