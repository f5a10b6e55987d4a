using System;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// The appliance's single-server defaults: the default resource pool and the
	/// server in it, which pages use where the appliance offers no choice.
	/// </summary>
	public class WWPGlobals
	{
		public static int DefaultPoolID
		{
			get { return (int) DefaultPool.id; }
		}

		public static int DefaultServerID
		{
			get
			{
				ResourceDetailsList servers = ConnectionManager.CurrentProvEngine().ListResourcesInPool(
					null, DefaultPool, false, false, false);
				return (int) servers.items[0].Resource.id;
			}
		}

		private static PoolData DefaultPool
		{
			get
			{
				foreach (PoolData pool in ConnectionManager.CurrentProvEngine().ListPools(null).items)
				{
					if (pool.isDefault)
						return pool;
				}
				throw new InternalErrorException("There is no default resource pool.");
			}
		}
	}
}
