/*
 * Shows a license agreement in a 20-row read-only text area with an "agree" button. OnInit builds
 * the rows. LoadData reads login/eula.txt under the path given to the constructor and hands its
 * text to the form under the row id "EULA".
 */
using System; 
using System.Collections;

using LanmeFen.UI;
using LanmeFen.UI.FormTable; 
using System.IO;
using Minonex.CP.ispadmin.appliance; 

namespace Minonex.CP.ispadmin.appliance
{
public class ShowEULAForm : FormTable 
{
    string _EULAPath; 
    public ShowEULAForm(string EULAPath)
    { 
        _EULAPath = EULAPath; 
    }
    protected override void OnInit( EventArgs e ) 
    {
        SubtitleRow titlerow = new SubtitleRow(_("MSGID_3384ECB5"));
        Rows.Add( titlerow );
 
        ReadonlyTextAreaRow attrRow = new ReadonlyTextAreaRow("EULA", _("MSGID_86F4579")); 
        attrRow.Rows = 20;
        attrRow.TextWidth= 20; 
        Rows.Add( attrRow );
        AddButton("agree", _("MSGID_B242CE6"), false);
    }
    public void LoadData() 
    {
        Hashtable data = new Hashtable(); 
        data.Add( "EULA", ReadEULAFile()); 
        SetFormProperties( data );
    } 
    string ReadEULAFile()
    {
        string EULAFile = _EULAPath + @"/login/eula.txt" ;
        // A missing file yields an empty string, so the area shows blank text and the page does
        // not fail.
        if (File.Exists(EULAFile) == false) 
        {
            return String.Empty; 
        } 

        using (StreamReader readTextReader = new StreamReader(EULAFile)) 
        {
            return readTextReader.ReadToEnd();
        }
    } 
}
}// end of namespace
