/*
 * Provides the base pages and backend wrapper shared by the power tool org admin pages.
 * PowerToolsOrgAdminPage gives each page a lazily created backend and refuses access while that
 * backend's configuration is missing. SinglePowerToolOrgAdminPage adds the tool type id, taken
 * from the query string or remembered for the login session. PowerToolsVSCBackend turns each
 * operation into a by-name Invoke call, packs the arguments in an object array and casts the reply
 * to the expected type.
 */
using System;
using Minonex.CP;
using Minonex.CP.siteadmin;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{	
	public class PowerToolsOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private PowerToolsVSCBackend _VSCBackend = null;
		protected virtual PowerToolsVSCBackend VSCBackend
		{
			get
			{
				// Created on first access and reused for the rest of the page object's lifetime.
				if(_VSCBackend == null)
				{
					_VSCBackend = new PowerToolsVSCBackend();
				}
				// Checked on every access, so any page using VSCBackend throws while Config is
				// null.
				if( _VSCBackend.Config == null)
				{
					throw new Exception( "The service is currently disabled. Please contact your Administrator for enabling." );
				}
				return _VSCBackend;
			}
		}
	}
	
	public class SinglePowerToolOrgAdminPage : PowerToolsOrgAdminPage
	{
		protected PowerToolTypeKey _typeid;
		protected override void ReadQueryString()
		{
			// first: check if there's an id in the querystring
			if(Request["typeid"] != null)
			{
				// int.Parse throws on a non-numeric typeid.
				int id = int.Parse( Request["typeid"] );
				// The key is remembered so later requests without typeid can reuse it.
				_typeid = new PowerToolTypeKey(id);
				// save this id for this page:
				Globals.LoginLevelData["PowerTool_TypeID"] = _typeid;
			}
			else
			{
				// no id found in the querystring...
				// is there one in LoginLevelData?
				PowerToolTypeKey tkey = Globals.LoginLevelData["PowerTool_TypeID"] as PowerToolTypeKey;
				// With neither source, _typeid stays null.
				if(tkey != null)
				{
					_typeid = tkey;
				}
			}

			base.ReadQueryString();
		}
	}

	public class PowerToolsVSCBackend : VirtualServiceComponentBackendWrapper
	{
		/// <summary>
		/// Null makes every VSCBackend access on the org admin pages throw.
		/// </summary>
		public PowerToolsVSCConfig Config = null;

		public PowerToolsVSCBackend()
		{
		}

		public PowerToolTypeData GetPowerToolTypeData( PowerToolTypeKey key )
		{
			return (PowerToolTypeData)Invoke( "GetPowerToolTypeData", new object[]{ key } );
		}

		public PowerToolXMLData GetPowerToolXMLData( PowerToolTypeKey key )
		{
			return (PowerToolXMLData)Invoke( "GetPowerToolXMLData", new object[]{ key } );
		}

		public PowerToolData[] GetPowerToolsList( LanmeFen.DataBase.SearchObject search )
		{
			return (PowerToolData[])Invoke( "GetPowerToolsList", new object[]{ search } );
		}

		public PowerToolInstanceData[] GetPowerToolInstanceDataList( LanmeFen.DataBase.SearchObject search )
		{
			return (PowerToolInstanceData[])Invoke( "GetPowerToolInstanceDataList", new object[]{ search } );
		}

		public PowerToolInstanceData GetPowerToolInstanceData( PowerToolInstanceKey key )
		{
			return (PowerToolInstanceData)Invoke( "GetPowerToolInstanceData", new object[]{ key } );
		}

		public PowerToolImage GetPowerToolImage( PowerToolTypeKey key )
		{
			return (PowerToolImage)Invoke( "GetPowerToolImage", new object[]{ key } );
		}

		public void Install( PowerToolTypeKey key, SiteInfo siteInfo, System.Collections.IDictionary instance_conf )
		{
			// Install, Edit and Uninstall return nothing; the calling pages wrap these calls in
			// try/catch.
			Invoke( "Install", new object[]{ key, siteInfo, instance_conf } );
		}

		public void Edit( PowerToolInstanceKey ptikey, SiteInfo siteInfo, System.Collections.IDictionary instance_conf )
		{
			Invoke( "Edit", new object[]{ ptikey, siteInfo, instance_conf } );
		}

		public void Uninstall( PowerToolInstanceKey key, SiteInfo siteInfo )
		{
			Invoke( "Uninstall", new object[]{ key, siteInfo } );
		}

		public System.Collections.IDictionary GetInstanceConfiguration( PowerToolTypeKey key, SiteInfo siteInfo )
		{
			return (System.Collections.IDictionary)Invoke( "GetInstanceConfiguration", new object[]{ key, siteInfo } );
		}

	}
}
