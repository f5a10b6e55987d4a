/*
 * A list row is displayed as a Label in overview mode and as a ClickableRadioButtonList in edit
 * mode. The client function name and definition set on the row are copied to the radio list when
 * the edit column is created. Selecting and reading values is handled by ListItemsRow.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.FormTable
{
	public class RadioButtonsRow : ListItemsRow
	{
    /// <summary>
    /// Both client function settings default to empty strings.
    /// </summary>
    string _ClientFunctionName = "";
    string _ClientFunctionDefinition = "";

		public RadioButtonsRow(string id, string label) : base(id, label)
		{
		}

		public override void CreateRightOverviewColumn(TableCell cell)
		{
			Label overview = CreateLabel();
      overview.ID = ID;
			cell.Controls.Add(overview);
			m_dataControl = overview;
		}

		public override void CreateRightEditColumn(TableCell cell)
		{
			ClickableRadioButtonList radioButtons = new ClickableRadioButtonList();
			radioButtons.ID = ID;
      // The same ListItem references are shared, so selections made through OnDataItem show in
      // this list.
      ListItem[] items = new ListItem[Items.Count];
      Items.CopyTo(items, 0);
      radioButtons.Items.AddRange(items);
			// The first item is preselected.
			radioButtons.SelectedIndex = 0;
      // The values are copied once here, so they must be set before the edit column is created.
      radioButtons.ClientFunctionName = ClientFunctionName;
      radioButtons.ClientFunctionDefinition = ClientFunctionDefinition;
			cell.Controls.Add(radioButtons);
			m_dataControl = radioButtons;
		}		
		
    public virtual string ClientFunctionName
    {
      get { return _ClientFunctionName; }
      set { _ClientFunctionName = value; }
    }
    
    public virtual string ClientFunctionDefinition
    {
      get { return _ClientFunctionDefinition; }
      set { _ClientFunctionDefinition = value; }
    }    


}
}
