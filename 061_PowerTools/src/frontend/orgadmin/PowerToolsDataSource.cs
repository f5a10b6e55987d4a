/*
 * Turns the backend's power tool list into a DataView for the type listing. GetData fetches the
 * tools for the given search, flattens each PowerToolData into a row of a new DataTable and
 * returns its default view. itemCount is set to the number of tools fetched.
 */
using System;
using System.Data;
using LanmeFen;
using System.Web.UI.WebControls;
using LanmeFen.DataBase;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using MetadataData = LanmeFen.DataBase.MetadataData;
using DataType = LanmeFen.DataBase.DataType;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{
    internal class PowerToolsDataSource:DBDataSource
    {
        private PowerToolsVSCBackend _backend;

        #region Constructors

        public PowerToolsDataSource(PowerToolsVSCBackend backend)
        {
            _backend = backend;
        }
            
        #endregion

        #region Overriden implementation

        protected override DataView GetData(SearchObject search)
        {
            PowerToolData[] powerTools = _backend.GetPowerToolsList(search);
            // An empty array sets itemCount to 0 and gives an empty view with all columns present.
            itemCount = powerTools.Length;

            DataTable table = new DataTable("Fliplist Data Table");
            // The whole PowerToolData object is kept in its own column next to the flattened
            // fields.
            table.Columns.Add(new DataColumn("powertooldata",typeof(PowerToolData)));
            table.Columns.Add(new DataColumn("longname",typeof(string)));
            table.Columns.Add(new DataColumn("version",typeof(string)));
            table.Columns.Add(new DataColumn("description",typeof(string)));
            table.Columns.Add(new DataColumn("producturl",typeof(string)));
            table.Columns.Add(new DataColumn("installations",typeof(int)));
            table.Columns.Add(new DataColumn("typeid",typeof(int)));
            table.Columns.Add(new DataColumn("installed",typeof(bool)));
            table.Columns.Add(new DataColumn("notinstalled",typeof(bool)));

            foreach (PowerToolData data in powerTools)
            {
                DataRow row = table.NewRow();
                row["powertooldata"] = data;
                row["longname"] = data.DisplayName;
                row["version"] = data.Version;
                row["description"] = data.Description;
                row["installations"] = data.InstanceCount;
                row["producturl"] = data.URL;
                // The type key is flattened to its int ID, which the list's links and image URL
                // use.
                row["typeid"] = data.TypeID.ID;
                
                // installed and notinstalled are opposites so a column can be enabled by either;
                // InstanceCount 3 gives true and false, 0 gives false and true.
                bool isInstalled = (data.InstanceCount > 0);

                row["installed"] = isInstalled;
                row["notinstalled"] = !isInstalled;
                table.Rows.Add(row);
            }

            // The default view applies no sort or filter, so rows keep the backend's order.
            return table.DefaultView;
        }
        #endregion

    }
}
