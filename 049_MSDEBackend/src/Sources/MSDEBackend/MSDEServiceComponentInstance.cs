using System;
using System.ServiceProcess;

using LanmeFen.Backend;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.MSDE.backend
{
	public class MSDEServiceComponentInstance : ServiceComponentInstance
	{
		public MSDEServiceComponentInstance(ServiceComponentInstanceData data) : base (data)	{}

		///<summary>
		///Start the server.
		///</summary>
		public override void Start()
		{
			// For unify we can start/stop, otherwise, we cannot enable/disable
			if (Constants.UNIFY_MODE) 
			{
				ServiceManager.StartSCMService(Data.ServerName, "MSSQLSERVER", 10);
			}            
			else
			{
                throw new SDPException ("", "MSDE cannot be enabled or disabled");
			}
		}

		///<summary>
		///Stop the server.
		///</summary>
		public override void Stop()
		{
			// For unify we can start/stop, otherwise, we cannot enable/disable
			if (Constants.UNIFY_MODE) 
			{
				ServiceManager.StopSCMService(Data.ServerName, "MSSQLSERVER", 10);
			}            
			else
			{
                throw new SDPException ("", "MSDE cannot be disabled or enabled");
			}
		}

		///<summary>
		///Verify that is accessible.
		///</summary>
		public override void VerifyAccessible()
		{
			ServiceController sc = new ServiceController("MSSQLSERVER", Data.ServerName);

			if (sc.Status != ServiceControllerStatus.Running)
			{
				throw new Exception("MSDE service is not running");
			}
		}
	}
}
