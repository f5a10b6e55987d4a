/*
 * Assigning AuthInfo creates a provisioning engine connection proxy and logs it in. InvokeMethod
 * then forwards named calls to that proxy, and throws if AuthInfo was never set.
 */
using System;
using Minonex.WVH;
using Minonex.CP.PECalls;

namespace Minonex.ProvEngine {
internal class PEConnectionProxyWrapper {
	IProvEngineConnProxy m_conn;
	public AuthInfoHeader AuthInfo {
		set
		{
			AuthInfoHeader lAuthInfo = value;
			// Each assignment replaces the proxy with a new instance of the type configured in
			// ConnectionManager.ProvEngineType.
			m_conn = (IProvEngineConnProxy)Activator.CreateInstance(Minonex.CP.ConnectionManager.ProvEngineType);
			m_conn.SetLoginInfo (lAuthInfo.username,
					     lAuthInfo.password,
					     lAuthInfo.childName, 
					     false
			);
		}
		get {	return null;}
	}

	protected PEConnectionProxyWrapper()
	{
		m_conn = null;
	}
	 
	protected object InvokeMethod(String method, params object[] args) {
		if (m_conn == null)
			throw new Exception("Auth info needs to be sent with SOAP request");
		return m_conn.InvokeMethod(method, args);
	}
}
}
