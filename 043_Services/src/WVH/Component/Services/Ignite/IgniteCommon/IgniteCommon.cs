/*
 * Holds the fixed identity values of the Ignite service component: its name, version, display
 * name, page addresses and default partner number, with the name and version combined into a
 * ServiceComponentID.
 */
using System;
using Minonex.WVH;

namespace Minonex.Services.Ignite
{
	public class IgniteConstants
	{
		// Component parameters
		public const string IgniteAddURL = "https://ignite.vendor.example/add.asp";			
		public const string IgniteManageURL = "https://ignite.vendor.example/manage.asp";					
		public const string IgniteRegisterURL = "http://www.vendor.example/products/ignite/index.html";
		
		static public String ComponentName
		{
			get { return "ignite"; }
		}

		static public String ComponentVersion
		{
			get { return "1.0.0"; }
		}

		static public String DisplayName
		{
			get { return "Ignite"; }
		}

		static public ServiceComponentID ServiceComponentID
		{
			get { return new ServiceComponentID(ComponentName, ComponentVersion); }
		}

		/// <summary>
		/// Same value as the DefaultAttribute on IgniteSCConfig.PartnerID, but kept as a separate
		/// literal.
		/// </summary>
		static public int DefaultPartnerID
		{
			get { return 51300; }
		}
	}
}
