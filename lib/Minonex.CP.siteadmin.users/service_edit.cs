using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.CP.siteadmin.users
{
	/// <summary>
	/// The saving half of the page that edits one of a user's services: the options the form gives back
	/// become the user's service's configuration and its selected components' configurations, and the
	/// engine updates the user's service with them.
	/// </summary>
	public partial class service_edit
	{
		private void UpdateUser()
		{
			VirtualServiceUserInfo info = VirtualServiceUserInfo;
			EDictionary config = _options.GetServiceConfig();
			if (config != null)
			{
				info.User.config = config;
			}
			IDictionary configs = _options.GetServiceComponentConfigs();
			ArrayList components = new ArrayList();
			foreach (VirtualServiceComponentUserData component in info.Components)
			{
				if (configs.Contains(component.ServiceComponentID.ID))
				{
					EDictionary componentConfig = configs[component.ServiceComponentID.ID] as EDictionary;
					if (componentConfig != null)
					{
						component.config = componentConfig;
					}
					components.Add(component);
				}
			}
			info.Components = (VirtualServiceComponentUserData[]) components.ToArray(typeof(VirtualServiceComponentUserData));
			try
			{
				ProvEngine.UserUpdateServices(UserInfo.User.UserID, new VirtualServiceUserInfo[] { info });
				Response.Redirect("service_list.aspx", false);
			}
			catch (Exception ex)
			{
				SetErrorMessage(_("MSGID_210"), ex);
			}
		}
	}
}
