namespace Minonex.CP.ispadmin.appliance
{	
	using System;
	using System.Web.UI.WebControls;
	using Minonex.CP.Lib;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using Minonex.Win32;
	using LanmeFen.Backend;

	/// <summary>
	/// Form to confirm the restart of the server infromation page
	/// </summary>
	public class restartServerForm : FormTable
	{
		#region Event Handlers
		/// <summary>
		/// Overriden to initialize the cotrols
		/// </summary>
		/// <param name="e">event arguments</param>
		protected override void OnInit(System.EventArgs e)
		{
			// form title
			Title = _("MSGID_90");

			// Set subtitle
			if(!Page.IsPostBack)
				Rows.Add(new SubtitleRow(_("MSGID_102800E8")));
			else
				Rows.Add(new SubtitleRow(_("MSGID_352E89FF")));

			Button yesButton = AddButton("yes", _("MSGID_874"), true);
			string confirmation = _("MSGID_21571B11");
			yesButton.Attributes.Add("onclick","javascript: return confirm('"+confirmation+"');");
			AddButton("no", _("MSGID_395"), false);
            
		}

        #endregion
    }
}
