/*
 * Builds the edit cell of a text area row as a full-width text box, sized by TextWidth when it is
 * positive. Only when Rows exceeds one does the box become multi-line and read-only, and it then
 * gets the row's validators.
 */
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.ispadmin.appliance
{
    public class ReadonlyTextAreaRow: TextAreaRow 
    {
 
        public ReadonlyTextAreaRow(string id, string label) : base (id, label, 4 ) 
        {
        } 

        public override void CreateEditColumn( TableCell cell )
	{
	    TextBox control = new TextBox();
	    control.Width = Unit.Percentage(100); 

	    if ( TextWidth > 0 ) 
	    { 
		control.Columns = TextWidth;
	    } 

	    if ( Rows > 1 )
	    {
		control.TextMode = TextBoxMode.MultiLine; 

		control.Rows = Rows; 
                control.ReadOnly = true;
	    } 

	    control.ID = ID;
	    cell.Controls.Add( control );
 
	    m_dataControl = control;
	    AddValidators( cell, m_dataControl );
	} 
    } 
}
