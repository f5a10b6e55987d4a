using System;
using System.ServiceProcess;

namespace LanmeFen.Backend
{
	/// <summary>
	/// Starts and stops a Windows service on a named server (the service control manager),
	/// waiting up to timeout seconds for it to reach the state.
	/// </summary>
	public class ServiceManager
	{
		public static void StartSCMService(string server, string service, int timeout)
		{
			ServiceController controller = new ServiceController(service, server);
			try
			{
				controller.Start();
				controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeout));
			}
			finally
			{
				controller.Close();
			}
		}

		public static void StopSCMService(string server, string service, int timeout)
		{
			ServiceController controller = new ServiceController(service, server);
			try
			{
				controller.Stop();
				controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(timeout));
			}
			finally
			{
				controller.Close();
			}
		}
	}
}
