/*
 * Form with one required text box keyed "ipaddress". LoadData seeds it empty, and GetData copies
 * just that key from the form properties into a fresh table, which the add page reads and
 * validates.
 */
using System; 
using System.Collections; 
using LanmeFen.UI;
using LanmeFen.UI.FormTable; 
using Minonex.Management;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.appliance
{
public class AddNamebasedIPForm : FormTable
{ 
    protected override void OnInit( EventArgs e )
    { 
        TextBoxRow attrRow = new TextBoxRow("ipaddress", _("MSGID_669"), FormTableFlags.Required); 
        Rows.Add(attrRow);
    }

    public void LoadData()
    {
        Hashtable data = new Hashtable(); 
        data.Add("ipaddress", ""); 
        SetFormProperties(data);
    } 
 
    public Hashtable GetData()
    { 
        Hashtable data = new Hashtable();
        Hashtable props = (Hashtable)GetFormProperties();

        data["ipaddress"] = props["ipaddress"]; 
        return data;
    } 
} 
}
