/*
 * Serves the list of Ignite types by reading the IgniteTypeData table through the database
 * connection that the ConfigManager caches, and returning the rows as a typed array.
 */
using LanmeFen;
using LanmeFen.Backend;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;

namespace  Minonex.Services.Ignite
{
    public class IgniteServiceComponent : ServiceComponent
    {
        #region imports
        //
        // Retrieve the cached Database connection.
        //
        [Import( "GetDBConnection", PluginType.ConfigManager )]
        private ConfigGetDBConnection GetDBConnection = null;
        #endregion

        #region methods

        public IgniteServiceComponent( ServiceComponentData data, IService service )
            : base( data )
        {
        }

        [SvcMethod( UpdateMode.AnyService )]
        [ActionLogVerbose( "MSGID_WVH_1F101909" )]
        public IgniteTypeData[] GetIgniteTypeDataList()
        {
            DBManager db = GetDBConnection();
            // The select names only the table and the row type; the cast after ExecuteBatch
            // expects query.result to be an IgniteTypeData array, which matches the type passed
            // here.
            DataSelect query = new DataSelect( new DBManager.TableSpec( IgniteTypeData.TABLE_NAME, null ), null, typeof( IgniteTypeData ) );
            db.ExecuteBatch( query );
            // query.result is read only after ExecuteBatch has run the select.
            return (IgniteTypeData[])query.result;
        }		

        #endregion
    }
}
