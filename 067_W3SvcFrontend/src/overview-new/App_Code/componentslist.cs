/*
 * Shows service instance components in a paged Fliplist. ComponentsListData turns each stored
 * colon-separated string into a row. The components column shows the part before the first colon.
 * The sccomponents column keeps the whole string for the action column, which passes its command
 * on to ParentCommandHandler.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.UI.Fliplist;
using Action = LanmeFen.UI.Fliplist.Action;
using LanmeFen.WVH;
using Minonex.WVH;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.ServiceFrontendPlugin.ExceptionPropagation;

namespace Minonex.Services.w3svc
{
    public class ComponentsList : Fliplist
    {
        protected override void OnInit(EventArgs e)
        {
            this.ID = "standardcomponents";
            this.Title = _("MSGID_WVH_21272482");

            AddColumn("components", _("MSGID_WVH_1255DDA3"), true, true, false);

            ActionsColumn colIApplive = new ActionsColumn("sccomponents");
            colIApplive.Actions += new Action(ActionType.Other, false);
            colIApplive.Command += new CommandEventHandler(this.ParentCommandHandler);
            colIApplive.ItemStyle.Width = new Unit(120, UnitType.Pixel);
            AddColumn(colIApplive);
        }
    }

    public class ComponentsListData : DataSource
    {

        private System.Collections.Hashtable m_componentlist;

        public ComponentsListData(EDictionary data)
        {
            // Null data gives an empty list; any other value must be a Hashtable at run time.
            if (data != null)
                m_componentlist = (Hashtable) data;
            else
                m_componentlist = new Hashtable();
        }

        public override DataView GetPage(int page)
        {
            DataTable dataTable = new DataTable("Fliplist Data Table");
            dataTable.Columns.Add(new DataColumn("Components", typeof(string)));
            dataTable.Columns.Add(new DataColumn("sccomponents", typeof(string)));
            int startFrom = Math.Max(0,page * m_PageSize);
            for (int i = startFrom, pageCountFrom = Math.Min(startFrom + m_PageSize, ItemCount); i < pageCountFrom && i < m_componentlist.Count; i++)
            {
                DataRow dataRow = dataTable.NewRow();
                // Values are looked up by the integer key i, so the table should be keyed 0
                // through Count-1 and hold string values.
                string processed = (string) m_componentlist[i];
                string [] str = processed.Split(':');
                    // An entry with nothing before the first colon is skipped, so a page can hold
                    // fewer rows than the page size: "iis:x" shows as "iis", while ":x" is
                    // dropped.
                    if (str[0] != "")
                    {
                        dataRow["sccomponents"] = processed;
                        // The lower-case name finds the Components column because DataTable column
                        // lookup ignores case when only one column matches.
                        dataRow["components"] = str[0];
                        dataTable.Rows.Add(dataRow);
                    }
                }
            return dataTable.DefaultView;
        }

        override public int ItemCount
        {
            get
            {
                try
                {
                    return m_componentlist.Count;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
    }
}
