/*
 * Calls two backend operations by name: one applies default domain permissions and one fetches the
 * file manager URL. Each failure is rethrown as a plain Exception that carries the original
 * message.
 */
using System;
using LanmeFen.WVH;
using Minonex.CP.Lib.Pages;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.FileManager
{
	public class FileManagerVSCBackend : VirtualServiceComponentBackendWrapper
	{
		public FileManagerVSCBackend() 
		{

		}

		public bool SetDefaultFSPermissions()
		{
			EDictionary result;
			try
			{
				result = (EDictionary)base.Invoke("SetDefaultDomainPermissions",null);
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_WVH_2DF1AC3C"),e.Message));
			}
			return (bool)result["status"];
		}

		/// <summary>
		/// Returns its input unchanged, so the message IDs above are used as the format strings
		/// themselves.
		/// </summary>
		public static string _(string str) 
		{
			return str;
		}
		public string GetFileManagerUrl()
		{
			string result = null;
			try
			{
				EDictionary dict = (EDictionary)base.Invoke("GetFileManagerUrl",null);
				result = (string)dict["url"];
			}
			catch(Exception e)
			{
				throw new Exception(string.Format(_("MSGID_WVH_164D7919"),e.Message));
			}
			return result;
		}
	}
}
