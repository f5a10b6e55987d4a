/*
 * Form with one text box keyed "sitedatapath". LoadData shows the path passed in by the edit page,
 * and GetData returns only that key from the form properties for the page to validate and save.
 */
using System; 
using System.Collections; 
using LanmeFen.UI;
using LanmeFen.UI.FormTable; 
using Minonex.Management;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.appliance
{
public class EditSiteDataPathForm : FormTable
{ 
    protected override void OnInit( EventArgs e )
    { 
        TextBoxRow attrRow = new TextBoxRow("sitedatapath", _("MSGID_111ECDD5")); 
        Rows.Add(attrRow);
    }

    public void LoadData(string sitedatapath)
    {
        Hashtable data = new Hashtable(); 
        data.Add("sitedatapath", sitedatapath); 
        SetFormProperties(data);
    } 
 
    public Hashtable GetData()
    { 
        Hashtable data = new Hashtable();
        Hashtable props = (Hashtable)GetFormProperties();

        data["sitedatapath"] = props["sitedatapath"]; 
        return data;
    } 
} 
}
