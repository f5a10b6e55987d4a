using System;
using System.Collections;
using System.ComponentModel;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.services;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin
{
	public class About : ISPAdminPage
	{
		#region Instance data
		private AboutForm about = null;
		private ICollection installedServicesList = new ArrayList();
		private ArrayList aboutServicesList = new ArrayList();
		#endregion

		#region Event handlers
		private void Page_Load(object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// about and aboutServicesList are filled only by RenderForm, so child controls are
				// ensured before LoadForm touches them.
				EnsureChildControls();

				about.LoadForm();

				foreach(AboutServiceForm service in aboutServicesList)
				{
					service.LoadForm();
				}
			}
		}
		#endregion

		#region Overloads
		public override void RenderForm()
		{
			int count = 0;
            installedServicesList = PluginManager.Instance.GetInstalledServices();

			Html html = new Html();

			about = new AboutForm();
			about.HasButtons = false;
			html += about;

			if(installedServicesList != null)
			{
				if(installedServicesList.Count>0)
				{
					// A form built with no service adds no rows of its own and serves only as the
					// heading over the service forms that follow.
					AboutServiceForm serv = new AboutServiceForm(null);
					serv.Title = _("MSGID_37055297");
					aboutServicesList.Add(serv);
					html += serv;
					// Administrators get a form for every installed service; roles other than
					// Administrator and Reseller get only the heading.
					if(ProvEngine.Login.role==LoginRole.Administrator)
					{
						foreach (ServiceInfo svc in installedServicesList)
						{
							count++;
							serv = new AboutServiceForm(svc);
							serv.CssClass = "SubTitle";
							aboutServicesList.Add(serv);
							html += serv;
						}
					}
					else if(ProvEngine.Login.role==LoginRole.Reseller)
					{
						ResellerInfo resInfo = new ResellerInfo();
						// The reseller record is read for the working domain, and an installed
						// service is shown only when one of the record's Services entries has the
						// same service ID.
						resInfo = (ConnectionManager.CurrentProvEngine()).GetResellerInfo(new OUKey(Globals.WorkingDomain));
						ResellerServiceInfo[] resServices = resInfo.Services;
						foreach (ServiceInfo svc in installedServicesList)
						{
							for(int i=0;i<resServices.Length;i++)
							{
								if(resServices[i].ServiceID.ID.Equals(svc.Service.ServiceID.ID))
								{
									count++;
									serv = new AboutServiceForm(svc);
									serv.CssClass = "SubTitle";
									aboutServicesList.Add(serv);
									html += serv;
								}
							}
						}
					}
				}
			}
			SetHtml(html);
		}
		#endregion

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new EventHandler(Page_Load);
		}
	}

	public class AboutForm : FormTable
	{
		protected override void OnInit(EventArgs e)
		{
			FormTableRow row = new TextBoxRow("version", _("MSGID_537"));
			Rows.Add(row);

			row = new TextBoxRow("copyright", _("MSGID_411"));
			Rows.Add(row);
			
			row = new TextAreaRow("description", _("MSGID_1"));
			Rows.Add(row);
		}

		public void LoadForm()
		{
			Hashtable form_data = new Hashtable();
			Title = _("MSGID_790");
			form_data.Add("copyright", _("MSGID_13FD9E17"));
			form_data.Add("description", _("MSGID_F41804F"));
			// GetCallingAssembly gives the assembly of the code that called LoadForm, and the
			// version shown is that assembly's version.
			System.Reflection.Assembly a = System.Reflection.Assembly.GetCallingAssembly();
			form_data.Add("version", a.GetName().Version);
			SetFormProperties(form_data);
		}
	}

	public class AboutServiceForm : FormTable
	{
		private const string SERVICE = "service";
		private const string PRODUCT = "product";
		private ServiceInfo service = null;
		private ArrayList version_list = null;

		/// <summary>
		/// With a null svc, service and version_list stay null, and both OnInit and LoadForm skip
		/// all row work.
		/// </summary>
		public AboutServiceForm(ServiceInfo svc)
		{
			if (svc != null)
			{
				service = svc;
				version_list = new ArrayList();
			}
		}

		protected override void OnInit(EventArgs e)
		{
			string uid;
			FormTableRow row;

			if (service != null)
			{
				ServiceComponentID svc_id;
				svc_id = new ServiceComponentID(service.Service.Name, service.Service.Version);

				VersionInfo v_info;
				// The lookup key is the service's name-and-version ID text followed by the plugin
				// type name: Service here, and Component for the components below.
				v_info = PluginManager.Instance.GetVersionInfo (svc_id.ToString() + Minonex.WVH.ServicePlugin.PluginType.Service.ToString());
				// Component versions are gathered only when the service's own version info was
				// found; otherwise version_list stays empty and no rows are made.
				if (v_info != null)
				{
					version_list.Add(v_info);
					foreach (ServiceComponentData compData in service.ServiceComponents)
					{
						svc_id = new ServiceComponentID(compData.Name, compData.Version);
						v_info = PluginManager.Instance.GetVersionInfo (svc_id.ToString() + Minonex.WVH.ServicePlugin.PluginType.Component.ToString());
						if (v_info != null)
						{
							version_list.Add(v_info);
						}
					}
				}

				foreach (VersionInfo ver in version_list)
				{
					uid = ver.UID.ToString();
					// Component types get only a product row, labelled with the UID itself.
					// Service, ServiceMenu and any other type get both a service row and a product
					// row, labelled by message.
					switch (ver.ComponentType)
					{
						case Minonex.WVH.ServicePlugin.PluginType.ResellerComponent:
						case Minonex.WVH.ServicePlugin.PluginType.ResellerComponentMenu:
						case Minonex.WVH.ServicePlugin.PluginType.Component:
						case Minonex.WVH.ServicePlugin.PluginType.ComponentMenu:
							row = new TextBoxRow (uid + PRODUCT, ver.UID.ToString());
							Rows.Add (row);
							break;

						case Minonex.WVH.ServicePlugin.PluginType.Service:
						case Minonex.WVH.ServicePlugin.PluginType.ServiceMenu:
						default:
							row = new TextBoxRow (uid + SERVICE, _("MSGID_980"));
							Rows.Add (row);
							row = new TextBoxRow (uid + PRODUCT, _("MSGID_537"));
							Rows.Add (row);
							break;
					}

					if (ver.AssemblyCopyright != null && !ver.AssemblyCopyright.Equals(String.Empty))
					{
						row = new TextBoxRow (uid + "copyright", _("MSGID_411"));
						Rows.Add (row);
					}

					if (ver.AssemblyDescription != null && !ver.AssemblyDescription.Equals(String.Empty))
					{
						row = new TextBoxRow (uid + "description", _("MSGID_535"));
						Rows.Add (row);
					}
				}
			}

			HasButtons = false;
		}

		public void LoadForm()
		{
			if (service != null)
			{
				Hashtable form_data = new Hashtable();
				string uid;
				foreach (VersionInfo ver in version_list)
				{
					uid = ver.UID.ToString();
					// The service display name is set for every type except Component, and only
					// once per UID. If two entries share a UID, the first one's product version is
					// kept.
					if (ver.ComponentType != Minonex.WVH.ServicePlugin.PluginType.Component && 
						!form_data.ContainsKey(uid + SERVICE))
					{
						form_data.Add(uid + SERVICE, _(service.Service.DisplayName));
					}
					if (!form_data.ContainsKey(uid + PRODUCT))
					{
						form_data.Add(uid + PRODUCT, ver.AssemblyVersion);
					}

					if (ver.AssemblyCopyright != null && !ver.AssemblyCopyright.Equals(String.Empty))
					{
						form_data.Add(uid + "copyright", ver.AssemblyCopyright);
					}

					if (ver.AssemblyDescription != null && !ver.AssemblyDescription.Equals(String.Empty))
					{
						form_data.Add(uid + "description", ver.AssemblyDescription);
					}
				}
				SetFormProperties(form_data);
			}
		}
	}
}
