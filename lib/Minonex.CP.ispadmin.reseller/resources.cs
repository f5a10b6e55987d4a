using System;
using System.Collections;

namespace Minonex.CP.ispadmin.reseller
{
	/// <summary>
	/// The other half of the reseller's resources page: the names of the services by the id of
	/// their quota groups, which the dedicated servers list shows in its Service column. They are
	/// filled together with ServicesQuotaGroups.
	/// </summary>
	public partial class resources
	{
		protected IDictionary ServiceNameDictionary
		{
			get
			{
				if (_ServicesNameDictionary == null)
				{
					IDictionary groups = ServicesQuotaGroups;
				}
				return _ServicesNameDictionary;
			}
		}
	}
}
