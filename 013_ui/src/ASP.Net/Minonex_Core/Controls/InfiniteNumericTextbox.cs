/*
 * A numeric text box is paired with an "Unlimited" checkbox. A client script registered once per
 * page writes -1 into the box when the checkbox is ticked and 0 when it is cleared. The same file
 * defines a checkbox row whose checkboxes each add themselves to the page-wide client array
 * servicesArray. It also defines a button that registers a client handler which selects every
 * option of a list box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.FormTable
{
/// <summary>
/// Summary description for InfiniteNumericTextbox.
/// </summary>
public class InfiniteNumericTextBox : TextBox
{

    public InfiniteNumericTextBox ()
    {
        // Set in the constructor, so a caller can still change the width afterwards.
        Width = Unit.Pixel (50);
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender (e);
        // The key check keeps the script to a single copy when several of these boxes share one
        // page.
        if (!Page.ClientScript.IsStartupScriptRegistered("infite_control_script"))
        {
        string js = "<script language=\"JavaScript\">\n" +
            "function HandleInfiniteClick( checkbox_id, textbox_id ) {\n" +
            "  var cb = document.all[checkbox_id];\n" +
            "  var tb = document.all[textbox_id];\n" +
            "  if ( cb.checked == true ) {\n" +
            "    tb.value = '-1';\n" +
            "  } else {\n" +
            "    tb.value = '0';\n" +
            "  }\n" +
            "}\n" +
            "</script>\n";
        Page.ClientScript.RegisterStartupScript(GetType(),
            "infite_control_script", js);

        }
    }

    protected override void Render(HtmlTextWriter writer)
    {
        // The checkbox is written straight after the input and is never added to the control tree.
        // The server therefore sees the unlimited choice only through the text box's own posted
        // value.
        base.Render(writer);
        writer.Write("&nbsp;");
        CheckBox infinite = new CheckBox();
        infinite.Text = "Unlimited";
        // Only the exact text "-1" ticks the box. "0", "" or " -1" leave it clear.
        if ( Text == "-1" )
        {
            infinite.Checked = true;
        }
        // The checkbox ID is the box ID plus a suffix, so a box "maxUsers" gets
        // "maxUsersinfinite".
        infinite.ID = ID + "infinite";
        infinite.Attributes.Add("onclick" ,
            String.Format("HandleInfiniteClick('{0}','{1}');",
            infinite.ClientID, ClientID));
        infinite.RenderControl(writer);
    }

}

/// <summary>
/// Summary description for JSCheckboxRow.
/// </summary>

public class JSCheckBoxRow : CheckBoxRow
{
    public JSCheckBoxRow(string id, string label): base(id ,label)
    {
    }

    public override void CreateRightEditColumn(TableCell cell)
    {
        JSCheckBox checkBox = new JSCheckBox();
        checkBox.ID = ID;
        cell.Controls.Add(checkBox);
        // Stored in the inherited m_dataControl field, as the other rows here do with the control
        // they create.
        m_dataControl = checkBox;
    }
}

internal class JSCheckBox : CheckBox
{
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        // Each instance adds one entry to the client array, pointing at its own element by client
        // ID. Three rows give three entries, in prerender order.
        Page.ClientScript.RegisterArrayDeclaration("servicesArray", 
            String.Format("document.all[\"{0}\"]", ClientID));
    }
}    

public class JSButtonSelectAll : Button
{
  protected override void OnPreRender(EventArgs e)
  {
    base.OnPreRender (e);
    // The handler sets selected on every option and returns false.
    if (!Page.ClientScript.IsStartupScriptRegistered("check_all_script"))
    {
      string js = "<script language=\"JavaScript\">\n" +
        "var bchecked = true;\n" +
        "function HandleCheckallClick(checkbox_id, listbox_id ) {\n" +
        "  var cbid = ('_ctl21_'+ checkbox_id);\n" +
        "  var cb = document.all[cbid];\n" +
        "  var lb = document.all[listbox_id];\n" +
        "  var numItems = lb.options.length;\n" +
        "   for (i=0; i < numItems; i++) {\n" +
        "       lb.options[i].selected=true;\n" +
        "   }\n" +
        "return false;\n" +
        "}\n" +
        "</script>\n";
      Page.ClientScript.RegisterStartupScript(GetType(),
        "check_all_script", js);

    }
  }

}
}
