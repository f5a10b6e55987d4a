using System;
using Minonex.WVH;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// The user service component that the next user-service call works on, kept in
	/// the login level's data under the keys the service pages read.
	/// </summary>
	public class VSCUGlobals
	{
		public static void SetVirtualServiceComponentUserContext(VirtualServiceComponentUserData vscu)
		{
			Globals.LoginLevelData["SelectedVirtualServiceComponent"] = vscu.VirtualServiceComponentID;
			Globals.LoginLevelData["SelectedVirtualServiceComponentUser"] = vscu.VirtualServiceComponentUserID;
		}
	}
}
