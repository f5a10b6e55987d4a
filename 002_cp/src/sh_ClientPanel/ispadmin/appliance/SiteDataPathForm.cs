/*
 * A one-row form for the site data path. LoadData places the given string under the "sitedatapath"
 * key, which matches the row ID, through SetFormProperties.
 */
namespace Minonex.CP.ispadmin.appliance
{
    using System;
	using LanmeFen.UI.FormTable;
	using System.Collections;
	using LanmeFen.UI;
	using LanmeFen;

    public class SiteDataPathForm : FormTable
    {
		/// <summary>
		/// Overriden to initialize cotrols
		/// </summary>
		/// <param name="e">event arguments</param>
		protected override void OnInit(EventArgs e)
		{
			
			TextBoxRow sitedatapath = new TextBoxRow("sitedatapath", _("MSGID_111ECDD5"));
			Rows.Add(sitedatapath);

		}


        public void LoadData(string sitedatapath)
        {
            Hashtable ht = new Hashtable();
			ht.Add("sitedatapath",sitedatapath);
			SetFormProperties(ht);
        }
    }
}
