using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.CP.services;
namespace Minonex.CP.siteadmin 
{
	/// <summary>
	/// This Form Table shows the About Form
	/// It takes title, description,copyright from the AssemblyInfo of site admin
	/// assembly
	/// </summary>
	public class AboutForm : FormTable 
	{ 
		protected override void OnInit(EventArgs e) 
		{
			FormTableRow row = new TextBoxRow("version", _("MSGID_537")); //Version
			Rows.Add(row);
			row = new TextBoxRow("copyright", _("MSGID_411")); //Copyright
			Rows.Add(row);
			row = new TextAreaRow("description", _("MSGID_1")); //Description
			Rows.Add(row);
		}

		public void LoadForm() 
		{
			Hashtable h = new Hashtable();
			
			// GetCallingAssembly returns the assembly of the method that invoked LoadForm, so the
			// values describe that caller's assembly.
			Assembly thisExe = System.Reflection.Assembly.GetCallingAssembly();
			
			// Retrieving attributes from assemblyInfo
			object[] myAttributes = thisExe.GetCustomAttributes(true);
			
			// Retrieving title
			foreach (Attribute a in myAttributes) 
			{
				AssemblyProductAttribute ap = a as AssemblyProductAttribute;
				if (ap != null) 
				{
					// The product attribute becomes the form title rather than a row.
					Title = ap.Product;
				}
				AssemblyCopyrightAttribute ac = a as AssemblyCopyrightAttribute;
				if (ac != null) 
				{
					// Retrieving copyright
					h.Add("copyright", ac.Copyright);
				}
				AssemblyDescriptionAttribute ad = a as AssemblyDescriptionAttribute;
				if (ad != null) 
				{
					// Retrieving Description
					h.Add("description", ad.Description);
				}
			}
			
			// Retrieving version
			h.Add("version", thisExe.GetName().Version);
			SetFormProperties(h);
		}
	}

	public class AboutServiceForm : FormTable 
	{ 
		ServiceInfo service;
		ArrayList version_list;

		public AboutServiceForm(ServiceInfo svc) 
		{
			if(svc != null)
			{
				service = svc;
				version_list = new ArrayList();
			}
		}

		protected override void OnInit(EventArgs e) 
		{
			if(service != null)
			{
				ServiceComponentID scUID = 
					new ServiceComponentID(service.Service.Name, service.Service.Version);
				
				// The lookup key is the ServiceComponentID string followed by the integer value of
				// the plugin type, so the same name and version can map to a separate record for
				// each type.
				VersionInfo svcVersion = PluginManager.Instance.GetVersionInfo(
					scUID.ToString() + (int)Minonex.WVH.ServicePlugin.PluginType.SYNCTASK);

				// Component records are gathered only when the service record itself is found;
				// otherwise the list stays empty and no rows are added.
				if (svcVersion != null)
				{
					version_list.Add(svcVersion);

				
					foreach(ServiceComponentData compData in service.ServiceComponents)
					{
						scUID = new ServiceComponentID(compData.Name, compData.Version);

						VersionInfo compVersion = PluginManager.Instance.GetVersionInfo(
							scUID.ToString() + (int)Minonex.WVH.ServicePlugin.PluginType.COMPONENT);
					
						if(compVersion != null)
						{
							version_list.Add(compVersion);
						}
					}
				}

				foreach(VersionInfo vi in version_list)
				{
					string uid = vi.UID.ToString();

					FormTableRow row;
					// Backup, restore, component and trigger records get one row labeled with
					// their UID. Sync tasks and any other type get a Service row and a Version
					// row.
					switch(vi.ComponentType) 
					{
						case Minonex.WVH.ServicePlugin.PluginType.BACKUP:
						case Minonex.WVH.ServicePlugin.PluginType.RESTORE:
						case Minonex.WVH.ServicePlugin.PluginType.COMPONENT:
						case Minonex.WVH.ServicePlugin.PluginType.TRIGGER:
							row = new TextBoxRow(uid+"product", vi.UID.ToString());
							Rows.Add(row);
							break;

						case Minonex.WVH.ServicePlugin.PluginType.SYNCTASK:
						default:
							row = new TextBoxRow(uid+"service", _("MSGID_980")); //Service
							Rows.Add(row);
							row = new TextBoxRow(uid+"product", _("MSGID_537")); //Version
							Rows.Add(row);
							break;
					}

					if(vi.AssemblyCopyright != null && !vi.AssemblyCopyright.Equals(String.Empty))
					{
						row = new TextBoxRow(uid+"copyright", _("MSGID_411")); //Copyright
						Rows.Add(row);
					}

					if(vi.AssemblyDescription != null && !vi.AssemblyDescription.Equals(String.Empty))
					{
						row = new TextBoxRow(uid+"description", _("MSGID_535")); //Description
						Rows.Add(row);
					}
				}
			}
		}

		public void LoadForm() 
		{
			if(service != null)
			{
				Hashtable ht = new Hashtable();

				foreach(VersionInfo vi in version_list)
				{
					string uid = vi.UID.ToString();
					if(vi.ComponentType != Minonex.WVH.ServicePlugin.PluginType.COMPONENT)
					{
						// Service and product values are keyed by UID and added once per UID, so
						// the first record with a given UID wins.
						if(!ht.ContainsKey(uid+"service"))
						{
							ht.Add(uid+"service", _(service.Service.DisplayName));
						}
					}

					if(!ht.ContainsKey(uid+"product"))
					{
						// AssemblyVersion fills the product row, which is labeled either Version
						// or the UID depending on the record's type.
						ht.Add(uid+"product", vi.AssemblyVersion);
					}

					if(vi.AssemblyCopyright != null && !vi.AssemblyCopyright.Equals(String.Empty))
					{
						// Retrieving copyright
						ht.Add(uid+"copyright", vi.AssemblyCopyright);
					}

					if(vi.AssemblyDescription != null && !vi.AssemblyDescription.Equals(String.Empty))
					{
						// Retrieving Description
						ht.Add(uid+"description", vi.AssemblyDescription);
					}
				}

				SetFormProperties(ht);
			}
		}
	}
}
