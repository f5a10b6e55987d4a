using System;
using LanmeFen.DataBase;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// The config manager's call for a connection to the configuration database.
	/// </summary>
	public delegate DBManager ConfigGetDBConnection();
}
