/*
 * Shows one server's identifiers in a form and writes back only its display name, with helpers
 * that map the two-letter type codes to readable names and back. LoadForm and GetData go through a
 * hashtable keyed by the row names set in OnInit, so those keys must stay in step.
 */
namespace Minonex.CP.ispadmin.sdpmgmt
{
	using System;
	using System.Collections;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;

	public class SystemServerForm : FormTable
	{
		/// <summary>
		/// Sets the view-only style and returns the same row, so it can wrap a row constructor
		/// inside Rows.Add.
		/// </summary>
		private FormTableRow _uneditable(FormTableRow row) 
		{
			row.EditStyle = FormTableRowStyle.VIEWONLY;
			return row;
		}

		protected override void OnInit(EventArgs e)
		{
			this.Title = _("MSGID_867");	// Secondary Server Identifiers 
			Rows.Add(new SubtitleRow(_("MSGID_421")));	// Names

			Rows.Add(_uneditable(new TextBoxRow("name", _("MSGID_1035") /* "Name" */)));
			Rows.Add(new TextBoxRow("externalname", _("MSGID_889") /* "Display name" */));
			Rows.Add(_uneditable(new TextBoxRow("type", _("MSGID_172") /* "Type" */)));
			Rows.Add(_uneditable(new CheckBoxRow("enabled", _("MSGID_992") /* "Enabled" */)));


		}

		public void LoadForm(SystemServerData server)
		{
			// A null server leaves the form blank.
			if (server != null)
			{
				Hashtable ht = new Hashtable();

				ht.Add("name", server.Name);
				ht.Add("externalname", server.ExternalName);
				ht.Add("type", SystemServerHelper.ServerTypeName(server.Type));
				ht.Add("enabled", server.IsEnabled);

				SetFormProperties(ht);
			}
		}

		public string GetExternalName()
		{
			IDictionary ht = GetFormProperties();
			return (string) ht["externalname"];
		}

		public SystemServerData GetData(SystemServerData data)
		{
			IDictionary ht = GetFormProperties();

			// Changes and returns the record passed in, so its other fields keep their loaded
			// values.
			data.ExternalName = (string)ht["externalname"];
			return data;
		}
	}

	public class SystemServerHelper
	{
		public static string ServerTypeName(string type)
		{
			// Case-insensitive, e.g. "pe" gives "Provisioning Engine"; unknown codes come back
			// unchanged.
			switch (type.ToUpper())
			{
				case "PE" : return "Provisioning Engine";
				case "CP" : return "Control Panel";
			}
			return type;
		}

		public static string ServerType(string name)
		{
			switch (name)
			{
				case "Provisioning Engine" : return "PE";    
				case "Control Panel" :  return "CP";
			}
			return name;
		}
	}

}
