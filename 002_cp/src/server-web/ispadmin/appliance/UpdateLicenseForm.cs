/*
 * Form for entering license text, made of a subtitle and a 22-row text area keyed "license".
 * LoadData starts it empty, and GetData returns just the "license" entry from the form properties
 * in a new table.
 */
using System; 
using System.Collections;

using LanmeFen.UI;
using LanmeFen.UI.FormTable; 


namespace Minonex.CP.ispadmin.appliance
{ 
public class UpdateLicenseForm : FormTable
{ 
    protected override void OnInit( EventArgs e )
    {
        string licenseTitle = _("MSGID_1A36A512");

        SubtitleRow titlerow = new SubtitleRow( licenseTitle ); 
        Rows.Add( titlerow );
 
        TextAreaRow attrRow = new TextAreaRow("license", _("MSGID_6019D12"));
        attrRow.Rows = 22;
        attrRow.TextWidth = 80;
        attrRow.TextWidthPercentage = 120;
        Rows.Add( attrRow ); 
    }
 
    public void LoadData() 
    {
        Hashtable data = new Hashtable(); 
        data.Add( "license", "" );
        SetFormProperties( data );
    }
 
    public Hashtable GetData()
    { 
        Hashtable data = new Hashtable(); 
        Hashtable props = (Hashtable)GetFormProperties();
 
        // Only this key is copied, so other form properties never reach the caller.
        data["license"] = props["license"];
        return data;
    }
}
} 
