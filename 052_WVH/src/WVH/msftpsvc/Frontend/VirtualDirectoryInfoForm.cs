/*
 * Edits a virtual directory's name, home directory and read/write permissions in a FormTable.
 * LoadForm fills the rows with blanks or with an existing VirtualDirectoryInfo.
 * mapToVirtualDirectory builds a new VirtualDirectoryInfo from the form's current values or from a
 * given dictionary.
 */
using System; 
using System.Collections; 
using LanmeFen.UI.FormTable; 
using Minonex.Services.msftpsvc;

class VirtualDirectoryInfoForm : FormTable
{

    protected override void OnInit(EventArgs e)
    {
        // The Name row is added only in Add mode; in other modes the form has no Name field.
        if (Mode == FormTableMode.Add)
        {
            // add a read-only field to make it more clear that the name cannot
            // be changed 
            TextBoxRow rowName = new TextBoxRow("Name", _("MSGID_WVH_2EC5154"), FormTableFlags.Required);
            rowName.EditStyle = FormTableRowStyle.Normal;
            Rows.Add(rowName);
        }
        Rows.Add(new TextBoxRow("HomeDir", _("MSGID_WVH_731B0BD"),FormTableFlags.Required));
        Rows.Add(new CheckBoxRow("IISPermRead", _("MSGID_WVH_1A10ED1E")));
        Rows.Add(new CheckBoxRow("IISPermWrite", _("MSGID_WVH_8859F85")));
    }

    /// <summary>
    /// Blank name and home directory, with read allowed and write denied by default.
    /// </summary>
    public void LoadForm()
    {
        SortedList prop = new SortedList();
        prop["Name"] = String.Empty;
        prop["HomeDir"] = String.Empty;
        prop["IISPermRead"] = true;
        prop["IISPermWrite"] = false;
        SetFormProperties(prop);
    }

    public void LoadForm(VirtualDirectoryInfo vDirInfo)
    {
        SortedList prop = new SortedList();
        prop["Name"] = vDirInfo.Name;       
        prop["HomeDir"] = vDirInfo.HomeDir; 
        prop["IISPermRead"] = vDirInfo.IISPermRead;
        prop["IISPermWrite"] = vDirInfo.IISPermWrite;
        SetFormProperties(prop);
    }

    public VirtualDirectoryInfo mapToVirtualDirectory()
    {
        IDictionary prop = GetFormProperties();
        return mapToVirtualDirectory(prop);
    }

    /// <summary>
    /// Always returns a new object. The dictionary must hold Name and HomeDir, since a null value
    /// there makes ToString throw. A missing permission value converts to false.
    /// </summary>
    public VirtualDirectoryInfo mapToVirtualDirectory(IDictionary prop)
    {
        VirtualDirectoryInfo vDirInfo = new VirtualDirectoryInfo();
        vDirInfo.Name = prop["Name"].ToString(); 
        vDirInfo.HomeDir = prop["HomeDir"].ToString(); 
        vDirInfo.IISPermRead = Convert.ToBoolean(prop["IISPermRead"]); 
        vDirInfo.IISPermWrite = Convert.ToBoolean(prop["IISPermWrite"]); 
        return vDirInfo; 
    }
}
