/*
 * Page for adding capacity to a reseller: the constructor supplies the texts the base page
 * renders, and UpdateCapacity hands the quotas to the engine's DelegateCapacity.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;
using Minonex.CP.Lib.UI;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.reseller
{
	[SecRoleAccess( SecondaryLoginRole.administrator )]
	public class reseller_add_capacity : ResellerAddRevokeCapacityBasePage
	{
		public reseller_add_capacity()
		{
			// _isRevoke keeps its false default here.
			_columnHeaderText = _( "MSGID_281" );
			_buttonText = _( "MSGID_920" );
		}

		protected override void UpdateCapacity( PoolData pool, QuotaGroupData quotagroup, OUKey ouid, QuotaData[] quotas )
		{
			IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
			provEngine.DelegateCapacity( pool, quotagroup, ouid, quotas );
			return;
		}
	}
}
