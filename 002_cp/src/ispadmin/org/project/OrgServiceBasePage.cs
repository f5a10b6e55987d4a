/*
 * Decides which of the site's services a page works on and keeps that choice in the login-level
 * session data. When Globals.HasServices is false, the loop over the site's services stores the ID
 * of the last one. Otherwise a serviceID query parameter, if present, is parsed and stored, and an
 * unparsable value raises InternalErrorException. The stored value is then read back, so a choice
 * made on an earlier request carries over. VirtualServiceInfo finds the matching service entry
 * once and caches it, and it throws when no entry matches.
 */
using System;

using LanmeFen.UI;
using Minonex.WVH;
using Minonex.CP.Lib;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.sites{
public class OrgServiceBasePage : OrgBasePage {

	protected int ServiceID { get { return _serviceID; } } 

	protected override void ReadQueryString() {
		base.ReadQueryString();
		if ( !Globals.HasServices ) {
			VirtualServiceInfo[] services = SiteInfo.Services;
			foreach (ComponentBundle service in services) {
				_serviceID = service.ServiceID.ID;
				Globals.LoginLevelData["serviceID"] = service.ServiceID.ID;
			}
			
		}
		else {
			string qservID = Request.QueryString["serviceID"]; 
			if ( qservID!=null ) {
				try {
					_serviceID = int.Parse(qservID);
					Globals.LoginLevelData["serviceID"] = ServiceID;
				} catch ( Exception e ) {
					throw new InternalErrorException(string.Format(_("MSGID_1091"), qservID), e);
				}
			}
		}
		_serviceID = (int)Globals.LoginLevelData["serviceID"]; 
		// This reads VirtualServiceInfo, so the lookup runs against the ID just settled above.
		Globals.LoginLevelData["OrgServiceName"] = _(VirtualServiceInfo.VirtualService.ServiceDisplayName); 
	}

	private int _serviceID = -1;

	private VirtualServiceInfo _virtualServiceInfo = null;
	protected VirtualServiceInfo VirtualServiceInfo 
	{ 
		get 
		{
			if ( _virtualServiceInfo != null ) {
				return _virtualServiceInfo;
			}
			foreach ( VirtualServiceInfo vsinfo in SiteInfo.Services ) {
				if ( ServiceID == vsinfo.VirtualService.ServiceID.ID ) {
					_virtualServiceInfo = vsinfo;
					return _virtualServiceInfo;
				}
			}
			throw new InternalErrorException(string.Format(_("MSGID_765"), ServiceID));
		} 
	}

}
}
