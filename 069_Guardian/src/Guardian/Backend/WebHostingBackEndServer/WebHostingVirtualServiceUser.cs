/*
 * Provisions, removes, exports and imports one user's web hosting home folder by building requests
 * for a web hosting service object. The constructor reads the Server property and the
 * service-level config, then picks either an in-process service (appliance mode) or a TCP remoting
 * proxy, and every later operation goes through that object. Provision and Destroy keep a user
 * count in the shared service config. Export and Import use config.homedir, which Provision
 * assigns.
 */
using System;
using System.Collections;
using System.Security.Permissions;
using Minonex.WVH;
using Minonex.Remoting.WebHosting;
using Minonex.WVH.ServiceBackendPlugin;
using LanmeFen.WVH.Product.Backend;
using VirtualServiceUserInfo = Minonex.WVH.VirtualServiceUserInfo;
using ServiceUserData = Minonex.WVH.ConfigData;
using ActionLog = LanmeFen.Backend.ActionLog;

namespace Minonex.Services.WebHosting.Backend
{
	public class WebHostingVirtualServiceUser : Minonex.WVH.ServiceBackendPlugin.VirtualServiceUser
	{
		#region Instance Variables

		string m_username;
		/// <summary>
		/// Name of the subfolder under the data folder path that holds file-system data, so Export
		/// writes where Import later reads.
		/// </summary>
		private const string c_fs = "fsdata";

        public WebHosting_VSCU_Config config = null;

        [Minonex.WVH.ServicePlugin.Import("homedir", Minonex.WVH.ServicePlugin.PluginType.VSC)]
        private Minonex.WVH.ServiceBackendPlugin.StringProperty HomeDirectory = null;

        [Minonex.WVH.ServicePlugin.Import("Server", Minonex.WVH.ServicePlugin.PluginType.VSC)]
        private Minonex.WVH.ServiceBackendPlugin.StringProperty Server = null;

		private WebHostingInterface m_RemoteObject;
		/// <summary>
		/// This is where all the service level  configuration would be stored.
		/// </summary>
		private WebHostingConfig vsConfig;

		#endregion

		public WebHostingVirtualServiceUser(
			VirtualServiceUserInfo info,
			IVirtualService service,
			UserData user,
			VSCUInstantiator i)
			: base(info, service, user, i)
		{
			// Server is read before the appliance-mode check, so it is invoked even when the
			// in-process service is used.
			string remoteServerIpAddr = Server.Invoke();

			m_username = user.UserName;
			vsConfig = (WebHostingConfig)((ServiceUserData)service.Data).config.GetMapper(typeof(WebHostingConfig));

			if (Constants.APPLIANCE_MODE)
			{
				this.m_RemoteObject = (new WebHostingRemoteService() as WebHostingInterface);
				return;
			}

			this.m_RemoteObject = (WebHostingInterface)Activator.GetObject(typeof(WebHostingInterface), "tcp://" + remoteServerIpAddr + ":19638/WebHosting");
		}

		/// <summary>
		/// A MaxUsers of -1 means no limit. With MaxUsers 10 and CurrentUsersCount 10, the
		/// exception is thrown before any remote call. The count is raised only after the remote
		/// call returns, so a failed call leaves it unchanged.
		/// </summary>
		public override void Provision()
		{
			//Max Users
			//webhosting.maxusers
			if (vsConfig.MaxUsers != -1 && vsConfig.CurrentUsersCount >= vsConfig.MaxUsers)
			{
				throw new MaxWebhostingUsersReachedException(m_username);
			}

			String home = HomeDirectory.Invoke();
			string userhome = home + "\\Users\\" + m_username;

			Hashtable table = new Hashtable();

			table.Add("userhomedir", userhome);
			table.Add("username", m_username);

			// The table is passed by ref, but nothing here reads it after the call.
			m_RemoteObject.ProvisionWebHostingUser(ref table);

			/// just assign it for accuracy
            this.config.homedir = userhome;

			//Max Users
			//webhosting.maxusers
			vsConfig.CurrentUsersCount += 1;

		}

		/// <summary>
		/// The path is rebuilt from HomeDirectory rather than taken from config.homedir. The count
		/// drops only if the remote call returns without throwing.
		/// </summary>
		public override void Destroy()
		{
			String home = HomeDirectory.Invoke();
			Hashtable table = new Hashtable();
			table.Add("userhomedir", home + "\\Users\\" + m_username);
			m_RemoteObject.DestroyWebHostingUser(ref table);

			//Max Users
			//webhosting.maxusers
			vsConfig.CurrentUsersCount -= 1;
		}

		/// <summary>
		/// The timeout is five times the SixtySeconds value, cast back to the enum type.
		/// </summary>
		[ExecutionTimeoutAttribute((ExecutionTimeoutType)((int)ExecutionTimeoutType.SixtySeconds * 5))]
		public override void Export(string datafolderpath)
		{
			ActionLog.Info("WebHostingVirtualService :: WebHostingVirtualServiceUser called");
			ActionLog.Info("data folder path : {0}", datafolderpath);
			try
			{
				///filesystem export
				string fsPath = String.Format("{0}\\{1}", datafolderpath, c_fs);
				m_RemoteObject.ExportWebHostingUser(config.homedir, fsPath);
			}
			catch (Exception e)
			{
				// The exception is logged and not rethrown, so callers see Export finish even when
				// the copy failed.
				ActionLog.Warn("Unable to export file system data. Error: ", e.Message);
			}
		}

		[ExecutionTimeoutAttribute((ExecutionTimeoutType)((int)ExecutionTimeoutType.SixtySeconds * 5))]
		public override void Import(string datafolderpath)
		{
			ActionLog.Info("WebHostingVirtualService :: WebHostingVirtualServiceUser called");
			ActionLog.Info("data folder path : {0}", datafolderpath);

			try
			{
				///filesystem import
				string fsPath = String.Format("{0}\\{1}", datafolderpath, c_fs);
				// The arguments run from the data folder to the home folder, the reverse of
				// Export.
				m_RemoteObject.ImportWebHostingUser(fsPath, config.homedir);
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import file system data. Error: ", e.Message);
			}
		}

		#region Max Users
		//webhosting.maxusers

		[Serializable]
		public class MaxWebhostingUsersReachedException : SDPException
		{
			/// <summary>
			/// The {0} placeholder takes the user name that the constructors pass to the base
			/// class.
			/// </summary>
			public const String message = "Unable to provision User : {0}. Maximum allowed users reached for organization.";
			public const String description = "";
			public MaxWebhostingUsersReachedException(String user)
				: base(message, description, user)
			{ }
			public MaxWebhostingUsersReachedException(String user, Exception innerException)
				: base(innerException, message, description, user)
			{ }
		}

		#endregion
	}
}
