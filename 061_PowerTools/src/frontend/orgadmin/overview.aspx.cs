/*
 * Shows a read-only summary of one power tool installation. ReadQueryString takes the instance key
 * from the query, or from login-level data saved on an earlier request. On first load OnLoad
 * fetches the instance data, keeps its type key in view state and fills the form with the
 * deserialized property values. RenderForm builds the view-mode options table from the type's XML
 * option definitions, showing only summary options.
 */
using System;
using System.Drawing.Imaging;
using System.Collections;
using System.Diagnostics;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using System.Xml.Schema;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.XML.Service;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Limits;
using LanmeFen.WVH;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Base;
using Minonex.CP.Lib.UI;


namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{
    public class Overview : PowerToolsOrgAdminPage
    {
        protected PowerToolInstanceKey _ptikey;

        /// <summary>
        /// Kept in ViewState because postbacks skip the fetch in OnLoad, yet RenderForm still needs
        /// the type.
        /// </summary>
        protected PowerToolTypeKey TypeID 
        {
            get 
            {
                return ViewState["pttkey"] as PowerToolTypeKey;
            }
            set
            {
                ViewState["pttkey"] = value;
            }
        }

        /// <summary>
        /// ReadQueryString override to add pt key and typeid.
        /// </summary>
        protected override void ReadQueryString()
        {
            if (Request["ptinstanceid"] != null) 
            {
                int ptinstanceid = Int32.Parse(Request["ptinstanceid"]);
                _ptikey = new PowerToolInstanceKey(ptinstanceid);

                // Saving the key lets later requests without ptinstanceid reuse this instance.
                Globals.LoginLevelData["PowerTool_PTInstanceID"] = _ptikey;
            }
            else 
            {
                // With no query value the last saved key is used; if none was saved, _ptikey stays
                // null.
                PowerToolInstanceKey key = Globals.LoginLevelData["PowerTool_PTInstanceID"] 
                                                as PowerToolInstanceKey;
                if (key != null)
                {
                    _ptikey = key;
                }

            }

            base.ReadQueryString();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!Page.IsPostBack) 
            {
                PowerToolInstanceData data = VSCBackend.GetPowerToolInstanceData(_ptikey);
                Globals.LoginLevelData["PowerToolName"] = data.DisplayName;

                TypeID = data.TypeID;

                // With no stored instance data the form keeps its empty values.
                if (data.InstanceData != null)
                {
                    // The stored instance data is deserialized into a dictionary of values for the
                    // form's rows.
                    IDictionary props = (IDictionary) MinonexFormatter.Deserialize(data.InstanceData);

                    // Child controls are ensured first so that OptionsTable is assigned before
                    // values are set on it.
                    EnsureChildControls();
                    OptionsTable.SetFormProperties(props);
                }
            }
            base.OnLoad(e);
        }

        public override void RenderForm()
        {
            PowerToolXMLData data = VSCBackend.GetPowerToolXMLData(TypeID);
        
            Html html = new Html();

            // The condition keeps only options whose InSummary is true.
            OptionsTable = new OptionsFormTable(data, new OptionsFormCondition(IsInSummary));
            OptionsTable.Title = data.Name; 
            // View mode also makes OptionsFormTable show static_info as a visible text row.
            OptionsTable.Mode = FormTableMode.View;
            OptionsTable.HasButtons = false;
            OptionsTable.Command += 
                new CommandEventHandler(HandleButtonClick);

            html += OptionsTable;
 
            SetHtml(html);
        }

        private static bool IsInSummary(PowerToolOption op)
        {
            return op.InSummary;
        }

        private void HandleButtonClick(Object sender, CommandEventArgs e)
        {
            // Neither redirect adds a query string, and any other command name is ignored.
            switch (e.CommandName)
            {
                case "edit":
                    Response.Redirect("Edit.aspx");
                    break;
                case "cancel":
                    Response.Redirect("ListInstallations.aspx");
                    break;
            }
        }

        /// <summary>
        /// Assigned anew each time RenderForm runs.
        /// </summary>
        LanmeFen.UI.FormTable.FormTable            OptionsTable;
    }
}
