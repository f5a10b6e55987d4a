/*
 * Revokes capacity from the reseller shown on the page. The constructor sets the shared add/revoke
 * base page to revoke mode, with its button and column labels. UpdateCapacity is overridden so the
 * selected pool, quota group and quotas are withdrawn from the reseller's role through the current
 * provisioning engine connection.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen.UI.Controls;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen;
using Minonex.ResourceManager;
using Minonex.WVH;
using Minonex.CP.List;
using Minonex.CP.ispadmin.rm;
using Minonex.CP.services;

namespace Minonex.CP.ispadmin.reseller
{
    [SecRoleAccess(SecondaryLoginRole.MultiResellerAdmin)]
    public class reseller_revoke_capacity : ResellerAddRevokeCapacityBasePage
    {
        public reseller_revoke_capacity()
        {
            _buttonText = _("MSGID_920");
            _columnHeaderText = _("MSGID_1107");
            _isRevoke = true;
        }

        protected override void UpdateCapacity(PoolData pool, QuotaGroupData quotagroup, OUKey ouid, QuotaData[] quotas)
        {
            // Revoke capacity
            RoleData role =
                new RoleData(((OUData)ResellerInfo.Reseller).RoleID);
            // The role whose capacity is revoked comes from the reseller's RoleID, which is read
            // by casting Reseller to OUData.
            IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
            conn.RevokeCapacity(pool, role, quotagroup, quotas);
        }
    }
}
