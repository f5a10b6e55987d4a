/*
 * Builds the reseller add, modify and view form and moves data between it and ResellerData through
 * a table keyed by row name. OnInit creates the rows for the current Mode and global flags.
 * LoadForm and LoadFormWithResellerData turn a ResellerData into a Hashtable under those same keys
 * and push it in with SetFormProperties. The GetResellerData overloads read the keys back out with
 * GetFormProperties. Service rows are created from the array given to the constructor but filled
 * from the ResellerInfo passed to LoadForm, and both use the same index order.
 */
namespace Minonex.CP.ispadmin.reseller {
	using System;
	using System.Web;
	using System.Collections;
	using Minonex.CP.Lib;
	using Minonex.WVH;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.CP.common.widgets;
	using ShortNameRow = Minonex.CP.common.widgets.ShortNameRow;

	//A resellers add/modify form.  Works on 
	//a hashtable of the required properties.
	//Will contain suspend checkbox if being
	//used for modify
	public class EditResellerForm : LanmeFen.UI.FormTable.FormTable {
		/// <summary>
		/// Services shown as rows in Modify mode. The parameterless constructor sets an empty array
		/// instead of null, so the Length check in OnInit needs no null test.
		/// </summary>
		ResellerServiceInfo [] services;

		public EditResellerForm (ResellerServiceInfo [] svcs) {
			services = svcs;
		}

		public EditResellerForm () {
			services = new ResellerServiceInfo [0];
		}

		protected override void OnInit(EventArgs e) {
			// Modify and other modes get different titles.
			if (Mode == FormTableMode.Modify)
				Title = _("MSGID_574");
			else
				Title = _("MSGID_496");

			Rows.Add(new SubtitleRow(_("MSGID_140")));
			TextBoxRow displayname_tbr;
			displayname_tbr = new TextBoxRow ("displayname",
												_("MSGID_1035"),
												FormTableFlags.Required);
			displayname_tbr.EmbeddedHelpMsg = _("MSGID_352FEFA0");
			Rows.Add(displayname_tbr);

			FQDNRow name_tbr;
			name_tbr = new FQDNRow ("name",
									_("MSGID_821"),
									FormTableFlags.Required);
			name_tbr.EditStyle = FormTableRowStyle.Double;
			Rows.Add(name_tbr);

			ShortNameRow shortname_tbr;
			if (Globals.HasShortName) {
				shortname_tbr = new ShortNameRow ("shortname",
													_("MSGID_157AFE80"),
													FormTableFlags.Required);
				shortname_tbr.EditStyle = FormTableRowStyle.Double;
				Rows.Add(shortname_tbr);
			}

			// The status checkboxes appear only when editing or adding. _ResellerDataToHashtable
			// fills them, but neither GetResellerData overload copies them back.
			if (Mode != FormTableMode.View) {
				Rows.Add(new SubtitleRow(_("MSGID_809")));

				CheckBoxRow servicesenabled_cbr =
							new CheckBoxRow("servicesenabled", _("MSGID_158"));
				Rows.Add(servicesenabled_cbr);

				CheckBoxRow enabled_cbr =
							new CheckBoxRow("enabled", _("MSGID_883"));
				Rows.Add(enabled_cbr);

				// The sub-reseller checkbox exists only when N-level resellers are enabled.
				if (ResellerAdminGlobals.HasNLevelResellers) {
					CheckBoxRow createsubresellers_cbr =
						new CheckBoxRow("createsubresellers", _("MSGID_196"));
					Rows.Add(createsubresellers_cbr);
				}
			}

			Rows.Add(new SubtitleRow(_("MSGID_21")));
			TextBoxRow contactname_tbr;
			contactname_tbr = new TextBoxRow ("contactname",
												_("MSGID_1035"));
			contactname_tbr.EmbeddedHelpMsg = _("MSGID_E0CC48D");
			Rows.Add(contactname_tbr);
			TextBoxRow phone_tbr;
			phone_tbr = new TextBoxRow ("phone",
										_("MSGID_943"));
			Rows.Add(phone_tbr);

			EmailRow email_er;
			email_er = new EmailRow ("email",
									_("MSGID_584"),
									FormTableFlags.Required);
			email_er.EmbeddedHelpMsg = _("MSGID_279DA31D");
			Rows.Add(email_er);

			if (Globals.HasServices)
			{
				// Service rows are added only in Modify mode and only when the constructor was
				// given at least one service.
				if (Mode == FormTableMode.Modify && 
					services.Length > 0)
				{
					Rows.Add(new SubtitleRow(_("MSGID_23")));
					// i gives the keys service0, service1 and so on, in array order. LoadForm adds
					// values under the same keys in the same order, so each value lands on the row
					// for its position.
					int i = 0;
					foreach (ResellerServiceInfo service in services)
					{
						// Operations users get a link to that service's resources page, for
						// example "reseller_resources.aspx?serviceID=7" for a key whose ID is 7.
						// Other users get a plain text row. The empty label leaves the loaded
						// service text as the only content.
						if (Globals.IsOperations)
						{
							//its a hyperlink
							string href = string.Format ("reseller_resources.aspx?serviceID={0}", ((Key)service.ServiceID).ID);
							HyperLinkRow hlr = new HyperLinkRow("service" + i,
									"",
									href);
							hlr.EditStyle = FormTableRowStyle.Double;
							Rows.Add(hlr);
						}
						else
						{
							//its not a hyperlink
							TextBoxRow tbr =
								new TextBoxRow ("service" + i,
												"");
							tbr.EditStyle = FormTableRowStyle.Double;
							Rows.Add(tbr);
						}
						++i;
					}
				}
			}
		}

		//resellerinfo has the resellerdata and servicedata
		public void LoadForm(ResellerInfo resellerInfo) {
			Hashtable table = null;

			if (resellerInfo != null) {
				ResellerData reseller = resellerInfo.Reseller;
				table = _ResellerDataToHashtable(reseller);
			}

			// The table != null test also means resellerInfo is non-null, because table is only
			// assigned inside the check above. The service entries are added only under the same
			// Mode and HasServices conditions that created the service rows.
			if (table != null && Globals.HasServices && Mode == FormTableMode.Modify &&
				resellerInfo.Services.Length > 0)
			{
				int i = 0;
				foreach (ResellerServiceInfo service in resellerInfo.Services)
				{
					// The text is the localized display name, a space, then the version. A name X
					// with version Y becomes "X Y".
					table.Add ("service"+i, _(service.Service.ServiceDisplayName)+" "+service.Service.ServiceVersion);
					++i;
				}
			}

			// With a null reseller, nothing is set and the form keeps its current values.
			if (table != null)
				SetFormProperties (table);
		}

		public void LoadFormWithResellerData(ResellerData reseller) {
			Hashtable table = _ResellerDataToHashtable(reseller);

			if (table != null)
				SetFormProperties (table);
		}

		//returns a new reselelrdata with the
		//property values from this form
		//non-exposed props are set to defaults
		public virtual ResellerData GetResellerData() {
			// This reads into a fresh object, so every property not copied below keeps its
			// default.
			IDictionary form = GetFormProperties ();

			ResellerData data = new ResellerData ();

			data.ContactEmail = (string)form["email"];
			data.Name = (string)form["name"];
			data.DisplayName = (string)form["displayname"];
			// Without short names there is no shortname row, so ShortName falls back to the name.
			// For example, name "example.com" gives ShortName "example.com".
			if (Globals.HasShortName) {
				data.ShortName = (string)form["shortname"];
			} else {
				data.ShortName = (string)form["name"];
			}
			data.ContactPhone = (string)form["phone"];
			data.ContactName = (string)form["contactname"];

			return data;
		}

		//sets the passed in resselerd data's properties
		//to those values found in the form
		public virtual ResellerData GetResellerData(ResellerData data) {
			// This does the same mapping as the parameterless overload, but writes onto the
			// caller's object, so its other properties keep their values.
			IDictionary form = GetFormProperties ();
			
			data.ContactEmail = (string)form["email"];
			data.Name = (string)form["name"];
			data.DisplayName = (string)form["displayname"];
			if (Globals.HasShortName) {
				data.ShortName = (string)form["shortname"];
			} else {
				data.ShortName = (string)form["name"];
			}
			data.ContactPhone = (string)form["phone"];
			data.ContactName = (string)form["contactname"];

			return data;
		}
		
		/// <summary>
		/// Every key here must match a row name from OnInit. Each key is added once, because
		/// Hashtable.Add throws on a duplicate.
		/// </summary>
		private Hashtable _ResellerDataToHashtable (ResellerData reseller)
		{
			Hashtable table = null; //null if reseller == null

			if (reseller != null)
			{
				table = new Hashtable ();

				table.Add ("name", reseller.Name);
				table.Add ("displayname", reseller.DisplayName);
				if (Globals.HasShortName) {
					table.Add ("shortname", reseller.ShortName);
				}
				// The "enabled" checkbox shows administrative access.
				table.Add ("enabled", reseller.AdministrativeAccess);
				// The check is inverted: a suspended reseller shows "servicesenabled" unchecked.
				table.Add ("servicesenabled", !(reseller.IsSuspended));
				table.Add ("phone",reseller.ContactPhone);
				table.Add ("contactname",reseller.ContactName);
				table.Add ("email",reseller.ContactEmail);
				table.Add ("createsubresellers",reseller.EnableSubResellers);
			}

			return table;
		}
	}
}
