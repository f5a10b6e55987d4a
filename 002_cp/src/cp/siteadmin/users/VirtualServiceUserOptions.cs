/*
 * Builds the options table for one user's virtual service and its components, using
 * plugin-supplied forms. Both constructors store the service and user info and hand the base table
 * two form-creation callbacks. Only the first constructor makes the table editable. The second
 * constructor finds the service in the site's list by ID and leaves the table read-only. SetConfig
 * pushes the service config into the base table, then each component's config. Component forms are
 * paired with site-level and user-level component data by component ID.
 */
namespace Minonex.CP.siteadmin.users
{
    using System.Web.UI.WebControls;
    using LanmeFen.UI;
    using Minonex.WVH;
	using Minonex.WVH.ServiceFrontendPlugin;
	
    using Minonex.CP.services;
	using Minonex.CP.common;


	internal class VirtualServiceUserOptions: GenericServiceOptionsTable
	{
		VirtualServiceInfo _vsinfo;

		/// <summary>
		/// Set only by the first constructor, so the second always builds read-only forms. It picks
		/// EditForm over OverviewForm and lets component rows be selected.
		/// </summary>
		bool _isEditable = false;

		VirtualServiceUserInfo _virtualServiceuserInfo = null;
		/// <summary>
		/// With no user info supplied, this falls back to casting ComponentBundle. It retries that
		/// cast on each read while the field is still null.
		/// </summary>
		protected VirtualServiceUserInfo VirtualServiceUserInfo
		{
			get 
			{
				if (_virtualServiceuserInfo == null)
				{
					_virtualServiceuserInfo = ComponentBundle as VirtualServiceUserInfo;
				}
				return _virtualServiceuserInfo;
			}
		}

		protected VirtualServiceInfo VirtualServiceInfo
		{
			get { return _vsinfo; }
		}

		public VirtualServiceUserOptions(VirtualServiceInfo vsinfo, VirtualServiceUserInfo vsuinfo) : base(vsinfo)
		{
            _isEditable = true;
			_vsinfo = vsinfo;
			_virtualServiceuserInfo = vsuinfo;
			ServiceFormCreator = new ServiceOptionsFormCreator(CreateServiceOptionsForm);
			ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(CreateServiceComponentOptionsForm);
		}

		public VirtualServiceUserOptions(VirtualServiceUserInfo vsuinfo, SiteInfo siteInfo) : base(vsuinfo)
		{
			_virtualServiceuserInfo = vsuinfo;
			// If no site service has the user's service ID, _vsinfo stays null.
			foreach(VirtualServiceInfo vs in siteInfo.Services)
			{
				if (vs.ServiceID.ID == vsuinfo.ServiceID.ID)
				{
					_vsinfo = vs;
					break;
				}
			}
			ServiceFormCreator = new ServiceOptionsFormCreator(CreateServiceOptionsForm);
			ServiceComponentFormCreator = new ServiceComponentOptionsFormCreator(CreateServiceComponentOptionsForm);
		}

        public void SetConfig(VirtualServiceUserInfo vsuinfo)
		{
			// The service-level config goes in first, followed by one call per user component.
			SetServiceConfig(vsuinfo);
			foreach(VirtualServiceComponentUserData vscu in vsuinfo.Components)
			{
				SetServiceComponentConfig(vscu);
			}
		}
		
		
		#region Overrides

		protected override ServiceOptionsRow CreateServiceOptionsRow(string title, ServiceComponentForm options, bool isComponent)
		{
			ServiceOptionsRow row = base.CreateServiceOptionsRow(title, options, isComponent);
			// Only component rows become selectable, and only in editable mode. The service row
			// keeps whatever the base class set.
			if (_isEditable)
			{
				if (isComponent)
				{
					row.IsSelectable = true;
				}
			}
			return row;
		}

		protected override string GetServiceName()
		{
			return _(VirtualServiceUserInfo.User.ServiceDisplayName);
		}
		
		protected override string GetServiceVersion()
		{
			return VirtualServiceUserInfo.User.ServiceVersion;
		}
		
		protected override string GetServiceComponentName(ComponentData svccomp)
		{            
            VirtualServiceComponentUserData svcuData = svccomp as VirtualServiceComponentUserData;
            if (svcuData != null)
            {
                return _(svcuData.DisplayName);
            }
            else
            {
                // Any component that is not user data is read as site-level component data.
                VirtualServiceComponentData svcData = svccomp as VirtualServiceComponentData;
                return _(svcData.DisplayName);
            }         
        }

		#endregion

		#region Create form data methods

		ServiceComponentForm CreateServiceOptionsForm(ComponentBundle service) 
		{
			ServiceComponentID id = new ServiceComponentID(VirtualServiceUserInfo.User.ServiceName, VirtualServiceUserInfo.User.ServiceVersion);
			IProvisionForm form = ServiceManager.GetVirtualServiceUser(id);
			if (form == null) 
			{
				// A missing plugin for the service name and version stops form creation with an
				// error naming the user's service.
				throw new PluginMissingException(VirtualServiceUserInfo.Name);
			}
			if (!_isEditable)
			{
				return form.OverviewForm();
			}
			return form.EditForm();
		}

		ServiceComponentForm CreateServiceComponentOptionsForm(ComponentData svccomp)
		{
			ServiceComponentID id = new ServiceComponentID(svccomp.ComponentName, svccomp.ComponentVersion);
			IVirtualServiceComponentUser form = ServiceManager.GetVirtualServiceComponentUser(id);
            if (form == null) 
            {
				throw new PluginMissingException(svccomp.ComponentName + " " + svccomp.ComponentVersion);
            }

			// Site-level and user-level records for the same component ID are both given to the
			// plugin form. Either may be null.
			VirtualServiceComponentData vscdata = FindVSCData(svccomp) as VirtualServiceComponentData;
			VirtualServiceComponentUserData vscudata =FindVSCUData(svccomp) as VirtualServiceComponentUserData;
            
            form.VirtualServiceComponentData = vscdata;
            form.VirtualServiceComponentUserData = vscudata;

            if (vscdata != null)
            {
                // A component switched off at component or service level is refused only when the
                // user has no data for it yet. For example, with Status false and existing user
                // data, the form is still built.
                if ((!vscdata.Status || !vscdata.ServiceStatus) && vscudata == null)
                {
                    throw new ServiceComponentDisabledException(
                        _(vscdata.DisplayName));
                }
            }
            
			if (!_isEditable)
			{
                return form.OverviewForm();
			}
			return form.EditForm();
		}
   

		private VirtualServiceComponentData FindVSCData(ComponentData svccomp)
		{
			foreach(VirtualServiceComponentData data in VirtualServiceInfo.VirtualServiceComponents) 
			{
				if (svccomp.ComponentID.ID == data.ComponentID.ID) 
				{
					return data as VirtualServiceComponentData;
				}
			}
			return null;
		}
		
		private VirtualServiceComponentUserData FindVSCUData(ComponentData svccomp)
		{
			// Without user info no component can match, so the lookup returns null.
			if (_virtualServiceuserInfo == null) return null;
			
			foreach(VirtualServiceComponentUserData data in _virtualServiceuserInfo.Components) 
			{
				if (svccomp.ComponentID.ID == data.ComponentID.ID) 
				{
					return data as VirtualServiceComponentUserData;
				}
			}
			return null;
		}
		#endregion
	}
}
