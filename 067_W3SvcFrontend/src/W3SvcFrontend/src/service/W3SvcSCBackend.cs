/*
 * Thin client for parked-domain operations: each method packs its parameters into an object array
 * in the order shown and passes it, with the remote method name, to the inherited Invoke.
 */
using System;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.w3svc
{
	//B Modelled on the Service Component Instance Fronend Backend
	public class W3SvcSCBackend : ServiceComponentBackendWrapper
	{
		//B Config file
		public W3SvcSCConfig Config = null;

		public LanmeFen.WVH.EDictionary ListParkedDomains(System.String WorkingDomain)
		{
			object[] _args = new object[] {WorkingDomain};
			// The untyped Invoke result is cast to EDictionary, so any other returned type throws
			// InvalidCastException.
			return (LanmeFen.WVH.EDictionary)Invoke("ListParkedDomains", _args);
		}

		public void AddParkedDomain(System.String servername, System.String pdhname, System.String domainname, System.String WorkingDomain)
		{
			object[] _args = new object[] {servername, pdhname, domainname, WorkingDomain};
			Invoke("AddParkedDomain", _args);
		}

		public void RemoveParkedDomain(System.String servername, System.String pdhname, System.String domainname, System.String WorkingDomain)
		{
			object[] _args = new object[] {servername, pdhname, domainname, WorkingDomain};
			Invoke("RemoveParkedDomain", _args);
		}
	}
}
