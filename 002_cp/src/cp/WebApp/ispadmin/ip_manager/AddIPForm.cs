/*
 * Builds a form table for a scope's name, subnet mask, start IP and end IP, fills it either blank
 * or from an existing ScopeInfo, and reads it back as a ScopeData. OnInit lays out the rows and
 * sets their read-only styles from Mode. LoadForm sets the field values and the scope ID, and
 * GetData collects the fields together with that ID. The scope ID lives in ViewState so that it
 * survives the postback between loading the form and reading it.
 */
using System;
using System.Collections;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using LanmeFen.UI.FormTable;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.ip_manager
{
    internal class AddIPForm : LanmeFen.UI.FormTable.FormTable
    {
        /// <summary>
        /// Kept in ViewState rather than in a field because the page object is rebuilt on every
        /// postback. It returns -1 when nothing was stored, which is the same value LoadForm()
        /// writes for a new scope.
        /// </summary>
        protected int ScopeID
        {
            get
            {
                if (ViewState["scopeid"] == null)
                    return -1;
                return (int)ViewState["scopeid"];
            }
            set
            {
                ViewState["scopeid"] = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            Title = _("MSGID_141");

            // Overview mode only shows values, so the buttons are hidden. Outside overview mode, a
            // subtitle is added only when the application is not an appliance.
            if (Mode == FormTableMode.Overview)
            {
                Rows.Add(new SubtitleRow(_("MSGID_2525BC1C"),2));
                HasButtons = false;
            }
            else if (!Minonex.CP.Lib.Globals.IsAppliance)
            {
                Rows.Add(new SubtitleRow(_("MSGID_C8A44D7"),2));
            }
            
            // The scope name can be typed only in edit mode, while the subnet mask is read-only in
            // both add and edit mode.
            TextBoxRow r = new TextBoxRow("scopename", _("MSGID_1015"));
            r.AddStyle = FormTableRowStyle.ReadOnly;
            Rows.Add(r);
            r = new TextBoxRow("subnetmask", _("MSGID_785"));
            r.EditStyle = FormTableRowStyle.ReadOnly;
            r.AddStyle = FormTableRowStyle.ReadOnly;
            Rows.Add(r);

            // Both IP rows are editable in every mode except overview.
            r = new IPRow("startip", _("MSGID_305"), FormTableFlags.RootRequired );
            if (Mode == FormTableMode.Overview)
                r.EditStyle = FormTableRowStyle.ReadOnly;
            else 
                r.EditStyle = FormTableRowStyle.Normal;

            Rows.Add(r);
            r = new IPRow("endip", _("MSGID_1188"), FormTableFlags.RootRequired);
            if (Mode == FormTableMode.Overview)
                r.EditStyle = FormTableRowStyle.ReadOnly;
            else 
                r.EditStyle = FormTableRowStyle.Normal;
            Rows.Add(r);
        }

        public void LoadForm()
        {
            SortedList sl = new SortedList();
            ScopeID = -1;

            sl["scopename"] = "";
            sl["subnetmask"] = "";
            sl["startip"] = "";
            sl["endip"] = "";

            SetFormProperties(sl);
        }

        public void LoadForm(ScopeInfo info)
        {
            SortedList sl = new SortedList();
            ScopeID    = info.scope.ID;
            sl["scopename"] = info.scope.Name;
            sl["subnetmask"] = info.scope.SubnetMaskIPAddress;
            sl["startip"] = info.scope.StartIPAddress;
            sl["endip"] = info.scope.EndIPAddress;
            SetFormProperties(sl);
        }

        public ScopeData GetData()
        {
            ScopeData data = new ScopeData();
            IDictionary properties = GetFormProperties();

            data.StartIPAddress     = properties["startip"].ToString();
            data.EndIPAddress       = properties["endip"].ToString();
            // ScopeID comes from ViewState, so it is -1 after LoadForm() and the stored scope's ID
            // after LoadForm(info).
            data.ID                 = ScopeID;
            data.Name               = properties["scopename"].ToString();
            data.SubnetMaskIPAddress = properties["subnetmask"].ToString();
            return data;
        }
    }
}
