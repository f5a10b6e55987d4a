using System;
using System.Collections;
using System.Web;
using Minonex.CP.Lib;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The objects the control panel is working on, kept in the login level's data
	/// under the keys its pages set: the service pages read them from their query
	/// string (sid, vsid, scid, vscid, vscuid), the lists and menus set them before
	/// they send the browser to a plug-in's page, and the backend wrappers find
	/// their object by them.
	/// </summary>
	internal class ControlPanelContext
	{
		private static IDictionary Data
		{
			get { return Globals.LoginLevelData; }
		}

		/// <summary>
		/// The service: "SelectedServiceID" or "SelectedService" (a key, or its id as
		/// some pages keep it), else the id in "ServiceID".
		/// </summary>
		public static ServiceKey Service
		{
			get
			{
				object[] values = new object[] { Data["SelectedServiceID"], Data["SelectedService"], Data["ServiceID"] };
				foreach (object value in values)
				{
					if (value is ServiceKey)
						return (ServiceKey) value;
					if (value is int)
						return new ServiceKey((int) value);
				}
				return null;
			}
			set
			{
				Data["SelectedServiceID"] = value;
				Data["SelectedService"] = value;
				Data["ServiceID"] = value.ID;
			}
		}

		public static VirtualServiceKey VirtualService
		{
			get { return Data["SelectedVirtualService"] as VirtualServiceKey; }
			set { Data["SelectedVirtualService"] = value; }
		}

		public static ServiceComponentKey ServiceComponent
		{
			get { return Data["SelectedServiceComponentID"] as ServiceComponentKey; }
			set { Data["SelectedServiceComponentID"] = value; }
		}

		public static VirtualServiceComponentKey VirtualServiceComponent
		{
			get { return Data["SelectedVirtualServiceComponent"] as VirtualServiceComponentKey; }
			set { Data["SelectedVirtualServiceComponent"] = value; }
		}

		public static VirtualServiceComponentUserKey VirtualServiceComponentUser
		{
			get { return Data["SelectedVirtualServiceComponentUser"] as VirtualServiceComponentUserKey; }
			set { Data["SelectedVirtualServiceComponentUser"] = value; }
		}

		/// <summary>The server ("SelectedResourceID") whose component instance is worked on; 0 when none.</summary>
		public static int Resource
		{
			get
			{
				object value = Data["SelectedResourceID"];
				return value == null ? 0 : Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// The user whose services are worked on: the one the site administrator
		/// chose ("SelectedUser": a key, name or id), else the login's own.
		/// </summary>
		public static UserKey User
		{
			get
			{
				object value = Data["SelectedUser"];
				if (value is UserKey)
					return (UserKey) value;
				if (value is string)
					return new UserKey((string) value);
				if (value is int)
					return new UserKey((int) value);
				return new UserKey(Globals.WorkingUsername);
			}
		}

		/// <summary>
		/// Keeps the objects a service page's address names: sid (service), vsid
		/// (site's service), scid (component), vscid (site's component; the user
		/// pages' links spell it vcsid) and vscuid (user's component).
		/// </summary>
		public static void ReadQueryString(HttpRequest request)
		{
			string sid = request.QueryString["sid"];
			if (sid != null)
				Service = new ServiceKey(Int32.Parse(sid));
			string vsid = request.QueryString["vsid"];
			if (vsid != null)
				VirtualService = new VirtualServiceKey(Int32.Parse(vsid));
			string scid = request.QueryString["scid"];
			if (scid != null)
				ServiceComponent = new ServiceComponentKey(Int32.Parse(scid));
			string vscid = request.QueryString["vscid"];
			if (vscid == null)
				vscid = request.QueryString["vcsid"];
			if (vscid != null)
				VirtualServiceComponent = new VirtualServiceComponentKey(Int32.Parse(vscid));
			string vscuid = request.QueryString["vscuid"];
			if (vscuid != null)
				VirtualServiceComponentUser = new VirtualServiceComponentUserKey(Int32.Parse(vscuid));
		}
	}
}
