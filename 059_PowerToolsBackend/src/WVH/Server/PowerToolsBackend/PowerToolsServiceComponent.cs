/*
 * Exposes one service method that reads every PowerToolData row from its view for a fixed OUKey
 * and returns them as an array. The DBManager comes from a GetDBConnection request imported from
 * ConfigManager.
 */
using System.IO;

using LanmeFen.Backend;
using LanmeFen.DataBase;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;

namespace Minonex.Services.PowerTools.Backend
{
	public class PowerToolsServiceComponent : ServiceComponent
	{
         
        [Import("GetDBConnection", PluginType.Request, "ConfigManager")]
        private ConfigGetDBConnection GetDBConnection = null;


		public PowerToolsServiceComponent(ServiceComponentData data,IService service): 
			base(data)
		{ 
		}
		
        [SvcMethod(UpdateMode.Create)]
        [ActionLog("MSGID_WVH_1189E7F8")]
        public PowerToolData[] GetPowerToolDataList()
        {
            DBManager dbm = GetDBConnection();
            // The key is always built from 1 rather than from a caller or site value, so every
            // call returns the same set of rows.
            int ouid = 1;
            OUKey okey = new OUKey(ouid);
            DBManager.SearchString where = new DBManager.SearchString(okey.WhereClause);

            DataSelect ds = new DataSelect(
                new DBManager.TableSpec(PowerToolData.VIEW_NAME, null), where,
                typeof(PowerToolData));

            dbm.ExecuteBatch(new DBManager.SQLStatement[] { ds });

            return (PowerToolData[])ds.result;
        }
	}
}
