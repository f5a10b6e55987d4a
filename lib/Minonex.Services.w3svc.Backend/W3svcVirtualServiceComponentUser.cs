using System;
using System.Collections;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.w3svc.Backend
{
	/// <summary>
	/// The w3svc back end of one user of a site: the user's web folder under the site (its URL,
	/// the user's own anonymous account W#&lt;user id&gt; and the folder in the config): the folder
	/// inetpub\wwwroot\&lt;user&gt; of the site and its virtual directory ROOT/&lt;user&gt; made, removed,
	/// started and stopped through the server's w3svcBackendServer.
	/// </summary>
	public class W3svcVirtualServiceComponentUser : VirtualServiceComponentUser
	{
		public W3SvcVSCUConfig config = null;

		[Import("Index", PluginType.Service, "w3svc")]
		IntProperty IISIndex = null;

		[Import("homedir", PluginType.Service, optional = true)]
		StringProperty HomeDirectory = null;

		private UserData m_user;
		private w3svcRemotingInterface m_RemoteObject;

		public W3svcVirtualServiceComponentUser(VirtualServiceComponentUserData data, IVirtualServiceComponent vsc,
			IVirtualService vs, IVirtualServiceUser user, UserData userData)
			: base(data, vsc, vs, user, userData)
		{
			m_user = userData;
			if (Constants.APPLIANCE_MODE)
				m_RemoteObject = new w3svcBackendServer();
			else
				m_RemoteObject = (w3svcRemotingInterface) Activator.GetObject(typeof(w3svcRemotingInterface),
					"tcp://" + vsc.Data.ServerName + ":19638/w3svc");
		}

		/// <summary>What the server's user calls read.</summary>
		private Hashtable UserHashtable()
		{
			Hashtable ht = new Hashtable();
			ht["SiteIndex"] = IISIndex();
			ht["userName"] = m_user.UserName;
			ht["AnonymousUserName"] = config.AnonymousUserName;
			ht["RootDir"] = HomeDirectory != null ? HomeDirectory() : config.HomeDir;
			return ht;
		}

		/// <summary>
		/// Makes what Start, Stop and Destroy (the server's DestroyW3SVCUser and CleanupUserDirs) address:
		/// the user's folder inetpub\wwwroot\&lt;user&gt; under the site's root and the virtual directory
		/// ROOT/&lt;user&gt; of the site's IIS site on it.
		/// </summary>
		public override void Provision()
		{
			string name = m_user.UserName.Split('@')[0];
			config.AnonymousUserName = "W#" + m_user.UserID.ID;
			config.URL = "/" + name;
			Hashtable ht = UserHashtable();
			ht["AnonymousUserPassword"] = Guid.NewGuid().ToString("N").Substring(0, 14);
			m_RemoteObject.ProvisionW3SVCUser(ref ht);
		}

		public override void Destroy()
		{
			Hashtable ht = UserHashtable();
			m_RemoteObject.DestroyW3SVCUser(ref ht);
		}

		public override void Start()
		{
			Hashtable ht = UserHashtable();
			m_RemoteObject.StartW3SVCUser(ref ht);
		}

		public override void Stop()
		{
			Hashtable ht = UserHashtable();
			m_RemoteObject.StopW3SVCUser(ref ht);
		}
	}
}
