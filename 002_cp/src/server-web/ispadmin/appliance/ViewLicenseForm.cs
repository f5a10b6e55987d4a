/*
 * Displays license details in six read-only text rows. LoadData copies fields of a LicenseData
 * into a table whose keys match the row ids and hands it to the form, so each value lands in its
 * own row.
 */
using System; 
using System.Collections;

using LanmeFen.UI;
using LanmeFen.UI.FormTable; 

using Minonex.ResourceManager; 
using Minonex.WVH; 
using System.Security.Cryptography; 
using System.Net.Sockets;


namespace Minonex.CP.ispadmin.appliance
{ 
public class ViewLicenseForm : FormTable
{ 
    protected override void OnInit( EventArgs e )
    {
        TextBoxRow attrRow = new TextBoxRow("prodversion", _( "MSGID_1803A90A" ));
        attrRow.EditStyle = FormTableRowStyle.ReadOnly;
        Rows.Add( attrRow );
 
        TextBoxRow orgRow = new TextBoxRow("orgallowance", _( "MSGID_355E0958" ));
        orgRow.EditStyle = FormTableRowStyle.ReadOnly;
        Rows.Add( orgRow ); 

        TextBoxRow typeRow = new TextBoxRow("licensetype", _( "MSGID_18C73CF1" ));
        typeRow.EditStyle = FormTableRowStyle.ReadOnly;
        Rows.Add( typeRow ); 

        TextBoxRow adateRow = new TextBoxRow("activationdate", _( "MSGID_307D993D" )); 
        adateRow.EditStyle = FormTableRowStyle.ReadOnly; 
        Rows.Add( adateRow );
 
        TextBoxRow edateRow = new TextBoxRow("expirydate", _( "MSGID_227ECCF7" ));
        edateRow.EditStyle = FormTableRowStyle.ReadOnly;
        Rows.Add( edateRow );

        TextBoxRow drRow = new TextBoxRow("daysbeforeexpiry", _( "MSGID_17E38799" )); 
        drRow.EditStyle = FormTableRowStyle.ReadOnly; 
        Rows.Add( drRow );
    } 
    public void LoadData( LicenseData license )
    {
        Hashtable data = new Hashtable();
        // Hashtable.Add throws on a repeated key, so each row id must be added exactly once.
        data.Add( "prodversion", license.Version ); 

        // For unlimited license, change display from 0 todisplay as unlimited 
        if (license.OrganizationCount == "0") 
        {
            // This changes the passed license object itself, so the caller sees "unlimited"
            // afterwards. Only the exact string "0" is replaced.
            license.OrganizationCount = "unlimited"; 
        }
        data.Add( "orgallowance", license.OrganizationCount );
        data.Add( "licensetype", license.LicenseType );
        data.Add( "activationdate", license.ActivationDate );
        data.Add( "expirydate", license.ExpiryDate );
        data.Add( "daysbeforeexpiry", license.DaysRemaining ); 
 
        SetFormProperties( data );
    } 
}
}
