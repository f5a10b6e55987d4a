/*
 * Edit form for four platform settings, each a text box keyed by name. Callers fill it with either
 * LoadForm overload after its rows exist.
 */
using System;
using System.Collections;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.ispadmin.settings
{
	public class SettingsForm : FormTable
	{
		protected override void OnInit(EventArgs e)
		{
			FormTableRow billing1 = new TextBoxRow("billing1", _("MSGID_1004"));
			FormTableRow billing2 = new TextBoxRow("billing2", _("MSGID_1005"));
			FormTableRow appxchange = new TextBoxRow("appxchange", _("MSGID_1054"));
			FormTableRow registration = new TextBoxRow("registration", _("MSGID_112"));

			Rows.Add(billing1);
			Rows.Add(billing2);
			Rows.Add(appxchange);
			Rows.Add(registration);
		}

		/// <summary>
		/// Used when no stored configuration could be read: every field is set to an empty string.
		/// </summary>
		public void LoadForm()
		{
			Hashtable h = new Hashtable();

			h.Add("billing1", "");
			h.Add("billing2", "");
			h.Add("appxchange", "");
			h.Add("registration", "");

			SetFormProperties(h);
		}

		/// <summary>
		/// Only keys present in the stored data are copied. A missing key is left out of the table
		/// rather than blanked.
		/// </summary>
		public void LoadForm(LanmeFen.WVH.EDictionary data)
		{
			Hashtable h = new Hashtable();

			if (data.ContainsKey("billing1")) h.Add("billing1", data["billing1"]);
			if (data.ContainsKey("billing2")) h.Add("billing2", data["billing2"]);
			if (data.ContainsKey("appxchange")) h.Add("appxchange", data["appxchange"]);
			if (data.ContainsKey("registration")) h.Add("registration", data["registration"]);

			SetFormProperties(h);
		}
	}
}
