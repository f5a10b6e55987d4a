using System;
using Minonex.Services.WebHosting;

namespace Minonex.WVH
{
	/// <summary>
	/// The engine's installation settings. The registry logic (appliance or Unify
	/// install, the product's registry key, server IP...) is WVHConfig's.
	/// </summary>
	public class Constants : WVHConfig
	{
		/// <summary>The engine's configuration database.</summary>
		public const string WVHDB = "Minonex_WVH_Configuration";

		public static bool UNIFY_MODE
		{
			get { return !APPLIANCE_MODE; }
		}

		/// <summary>The service components' settings, one subkey each.</summary>
		public static string SVCCOMPKEY
		{
			get { return SDPKEY + "\\ServiceComponents"; }
		}
	}
}
