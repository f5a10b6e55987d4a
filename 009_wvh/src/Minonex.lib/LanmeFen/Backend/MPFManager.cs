/*
 * Switches a provisioning server on or off through WMI. The public methods log the request and
 * then share one routine, which connects to the local root\mpf namespace, finds the MSFT_MPFServer
 * objects with the given server name and calls maps_ActivateServer on each one with the requested
 * state.
 */
using System;
using System.Management;
using Minonex.WVH;

namespace LanmeFen.Backend
{
	/// <summary>
	/// Summary description for MPFManager.
	/// </summary>
	public class MPFManager
	{
		private static string _(string str)
		{
			return str;
		}

		/// <summary>
		/// Doubles backslashes and escapes single quotes so the name can sit inside a quoted WQL
		/// literal; null passes through unchanged.
		/// </summary>
		private static string EscapeWql(string value)
		{
			if (value == null)
			{
				return value;
			}
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}

		private static void EnableDisableProvisioningEngine(
			string server, bool enable)
		{
			ConnectionOptions connOp = new ConnectionOptions();
			connOp.Impersonation = ImpersonationLevel.Impersonate;
			connOp.EnablePrivileges = true;
			connOp.Authentication = AuthenticationLevel.PacketPrivacy;

			ManagementScope scope = new ManagementScope(@"root\mpf", connOp);
			scope.Connect();

			ManagementObjectSearcher objSearch = new ManagementObjectSearcher(scope, new ObjectQuery("select * from MSFT_MPFServer where ServerName='" + EscapeWql(server) + "'"));
			ManagementObjectCollection objSearchCol = objSearch.Get();
			// Stays true until the query returns at least one object, so an unknown server name
			// raises UnableToChangePEStateException instead of silently doing nothing.
			bool sol = true;
			foreach (ManagementObject obj in objSearchCol)
			{
				if (sol)
				{
					sol = false;
				}
				// The arguments are the server name, the matched object's own serverType and the
				// requested state.
				object[] prms = {server, obj.GetPropertyValue("serverType"), enable};
				obj.InvokeMethod("maps_ActivateServer", prms);
			}

			if (sol)
			{
				// Could not find the object
				throw new UnableToChangePEStateException(
					enable ? "Enable" : "Disable" , 
					server,
					"Unable to find the server in the Provisioning Database.");
			}
		}

		public static void EnableProvisioningEngine(string server)
		{
			ActionLog.Log(LogLevel.Info, _("MSGID_4AAE309"), server);
			EnableDisableProvisioningEngine(server, true);
		}

		public static void DisableProvisioningEngine(string server)
		{
			ActionLog.Log(LogLevel.Info, _("MSGID_23A2C531"), server);
			EnableDisableProvisioningEngine(server, false);
		}
	}
}
