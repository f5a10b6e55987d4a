using System;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.common
{
	/// <summary>
	/// Makes the options form of a service (a site's, a reseller's, a plan's...) for
	/// a service options table.
	/// </summary>
	public delegate ServiceComponentForm ServiceOptionsFormCreator(ComponentBundle service);
}
