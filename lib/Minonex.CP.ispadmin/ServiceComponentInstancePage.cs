using System;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.ispadmin
{
	/// <summary>
	/// The base of the ISP administrator's pages on a service component of one
	/// server: the server and component chosen in the server's list
	/// ("SelectedResourceID", "SelectedServiceComponentID"), which its backend
	/// wrapper works on too.
	/// </summary>
	public class ServiceComponentInstancePage : ISPAdminPage
	{
		private ServiceComponentInstanceData m_Data;

		protected override void OnInit(EventArgs e)
		{
			ReadQueryString();
			base.OnInit(e);
		}

		protected virtual void ReadQueryString()
		{
			ControlPanelContext.ReadQueryString(Request);
			// the server's component list links here with both in the address
			string resource = Request.QueryString["SelectedResourceID"];
			if (resource != null)
				Minonex.CP.Lib.Globals.LoginLevelData["SelectedResourceID"] = Int32.Parse(resource);
			string component = Request.QueryString["SelectedServiceComponentID"];
			if (component != null)
				ControlPanelContext.ServiceComponent = new ServiceComponentKey(Int32.Parse(component));
		}

		/// <summary>The component on the server, as the engine has it.</summary>
		protected ServiceComponentInstanceData ServiceComponentInstanceData
		{
			get
			{
				if (m_Data == null)
					m_Data = ProvEngine.GetServiceComponentInstance(new ResourceData(ControlPanelContext.Resource),
						ControlPanelContext.ServiceComponent);
				return m_Data;
			}
		}
	}
}
