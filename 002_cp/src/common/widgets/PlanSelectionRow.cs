#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

using LanmeFen.UI.FormTable;

#endregion

namespace Minonex.CP.common.widgets.plans
{
    /// <summary>
    /// A class to represent a DropdownList row in a FormTable with java script controls
    /// </summary>
	public class PlanSelectionRow : DropDownListRow {
        private ArrayList _descriptions;

        /// <summary>
        /// Default constructor
        /// <param name="id">the id associated to the row</param>
        /// <param name="label">the display label</param> 
        /// </summary>
        public PlanSelectionRow(string id, string label) : base(id, label, 0) {
            _descriptions = new ArrayList();
        }

        /// <summary>
        /// Default constructor
        /// <param name="id">the id associated to the row</param>
        /// <param name="label">the display label</param> 
        /// <param name="flags">optional validation flags</param>
        /// </summary>
        public PlanSelectionRow(string id, string label, FormTableFlags flags) : base(id, label, flags) {
            Required = (((flags) & FormTableFlags.Required) == FormTableFlags.Required);
            _descriptions = new ArrayList();
        }

        /// <summary>
        /// The overview generation methods
        /// Creates a <asp:label> for the right column
        /// <param name="cell">the <asp:tablecell> object created when the row is added to the FormTable</param>
        /// </summary>
        public override void CreateRightOverviewColumn(TableCell cell) {
            Label Ctl = new Label();
            Ctl.ID = ID;
            cell.Controls.Add(Ctl);
            m_dataControl = Ctl;
        }

        /// <summary>
        /// Adds a row to the dropdown
        /// <param name="label">the display label</param>
        /// <param name="description">the description</param>
        /// </summary>
        public virtual void AddItem(string label, string description) {
            Items.Add(new ListItem(label, label));
            _descriptions.Add(description);
        }
        /// <summary>
        /// The edit row generation method
        /// Creates a <asp:dropdownlist> for the right column.
        ///
        /// As the dropdown selection changes, the jscript displays the matching description
        /// <param name="cell">the <asp:tablecell> object created when the row is added to the FormTable</param>
        /// </summary>
        public override void CreateRightEditColumn(TableCell cell) {
            JSDropDownList Ctl = new JSDropDownList();
            Ctl.Descriptions = _descriptions;
            Ctl.Width = 200;
            Ctl.ID = ID;
            Ctl.Attributes["onchange"] = "javascript: HandlePlanChange(this.selectedIndex);";
            
            // Assign the options to the dropdown list
            ListItem[] item_list = new ListItem[Items.Count];
            Items.CopyTo(item_list, 0);
            Ctl.Items.AddRange(item_list);

            // Set default selected item
            Ctl.SelectedIndex = 0;

            // Add the dropdown to the form table
            cell.Controls.Add(Ctl);
            m_dataControl = Ctl;

            // Add any validators
            AddValidators(cell, m_dataControl);
            
            // Add the div for hiding and displaying the description
            cell.Controls.Add(new LiteralControl("<br><br><div id=plandesc></div>"));            
            
        }
       

        /// <summary>
        /// Creates a <asp:label> object for the left column
        /// <param name="cell">the <asp:tablecell> object created when the row is added to the FormTable</param>
        /// param text_control - control to add a validator for
        /// </summary>
        protected override void AddValidators(TableCell cell, Control text_control) {
            if (Required) {
                cell.Controls.Add(new LiteralControl("<font color=#ff0000>*</font>"));
            }
        }

    }

    /// <summary>
    /// Helper class to render a Dropdown list with a configurable list of descriptions
    /// </summary>
    internal class JSDropDownList : DropDownList {
        public ArrayList Descriptions;

        /// <summary>
        /// Override prerenderer to register the descriptions and the jscript to display them.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e) {
            RegisterJavaScript();

            foreach (string description in Descriptions) {
                string item = String.Format("\"{0}\"", HttpUtility.HtmlAttributeEncode(description));
                Page.RegisterArrayDeclaration("planDescArray", item);
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// The jscript to register on the page that will display the descriptions as the dropdown changes
        /// </summary>
        protected virtual void RegisterJavaScript() {
            if (Page.IsStartupScriptRegistered("planChange"))
                return;
            string empty_desc = LanmeFen.UI.I18N.GlobalStrings.GetString("MSGID_746");

            string line = "<script language=\"javascript\"><!--\n" +
                "function HandlePlanChange( selectionIndex ) {\n" +
                "   if (planDescArray[selectionIndex] != '') { \n" +
                "       document.all.plandesc.innerText = planDescArray[selectionIndex];\n" +
                "   } else { \n" +
                "       document.all.plandesc.innerText = '"+empty_desc+"';\n" +
                "   }\n}\n// --></script>";

            Page.RegisterStartupScript("planChange", line);
        }
    }

}
