/*
 * Shows and edits a user's personal, address and company details together with per-component
 * service properties. OnInit creates rows whose IDs match the keys mapFromUserInfo puts into a
 * SortedList, and LoadForm hands that list to the form. mapToUserInfo writes the form properties
 * back into the UserData of the given UserInfo. On appliance installs the extended fields are
 * carried serialized in UserDetails: they are read from it when loading and written to it when
 * saving. The services field must be set before mapFromUserInfo runs, because that method iterates
 * it.
 */
namespace Minonex.CP.useradmin.summary
{
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using System;
	using System.Collections;
	using LanmeFen.I18N;
	using Minonex.CP.services;
	using Minonex.CP.Lib;
	using LanmeFen;
	using LanmeFen.WVH;
	using System.Web.UI.WebControls;

	public class UsersForm : FormTable
	{
		public VirtualServiceComponentUserData[] services;

		protected override void OnInit(EventArgs e) 
		{
			Title = _("User Settings");
			Rows.Add(new SubtitleRow(_("Personal information")));
			TextBoxRow username = new TextBoxRow("username", _("Username"));
			// The username is shown but cannot be changed from this form.
			username.EditStyle = FormTableRowStyle.Uneditable;
			Rows.Add(username);
			EmailRow email = new EmailRow("email", _("Email"));
			email.EmbeddedHelpMsg = _("Your current email address used for domain-wide email messages, notices, and alerts.");
			Rows.Add(email);
			Rows.Add(new TextBoxRow("firstname", _("First")));
			Rows.Add(new TextBoxRow("middlename", _("Middle")));
			Rows.Add(new TextBoxRow("lastname", _("Last")));

			Rows.Add(new SubtitleRow(_("Address")));
			Rows.Add(new TextBoxRow("street", _("Street")));
			Rows.Add(new TextBoxRow("pobox", _("PO Box")));
			Rows.Add(new TextBoxRow("city", _("City")));
			Rows.Add(new TextBoxRow("state", _("State")));
			Rows.Add(new TextBoxRow("zip", _("Zip")));
			
			// Field 'Country': Dropdown list with all the countries in the world as given by the standard
			DropDownListRow country = new DropDownListRow("country", _("Country"));
			// The codes and names are parallel arrays, so index i pairs a code with its display
			// name. The loop is bounded by the codes, so the names array must be at least as long.
			string[] countryCodes = Countries.Instance.CountryCodes;
			string[] countryNames = Countries.Instance.CountryNames;
			for ( int i = 0; i < countryCodes.Length; i++ )
				country.AddItem(countryCodes[i], countryNames[i]);
			Rows.Add(country);

			Rows.Add(new SubtitleRow(_("Company")));
			Rows.Add(new TextBoxRow("company", _("Company")));
			Rows.Add(new TextBoxRow("department", _("Department")));
			Rows.Add(new TextBoxRow("office", _("Office")));
			Rows.Add(new TextBoxRow("phone", _("Phone")));			
		}

		private string statusStr( VirtualServiceComponentUserData vscu )
		{
			// Component keys are prefixed with the component ID. For component "mail" this gives
			// "mailStatus", "mailComponentVersion", and "mailquota" for a config key "quota". All
			// keys in the list must be unique, because SortedList.Add throws on a duplicate.
			return vscu.ComponentID + "Status";
		}

		private string versionStr( VirtualServiceComponentUserData vscu )
		{
			return vscu.ComponentID + "ComponentVersion";
		}

		private string keyStr( VirtualServiceComponentUserData vscu, object Key )
		{
			return vscu.ComponentID + Key.ToString();
		}

		public void LoadForm(UserInfo info)
		{
			SortedList sl = mapFromUserInfo(info);
			SetFormProperties(sl);
		}

		public SortedList mapFromUserInfo(UserInfo info)
		{
			SortedList sl = new SortedList();
			UserData udata = info.User;
			UserData extraData;

			// On appliance installs, the extended fields in udata are replaced by those
			// deserialized from UserDetails. UserName, FirstName and LastName keep their values.
			// This changes info.User in place.
			if ( Globals.IsAppliance && udata.UserDetails != null )
			{
				extraData = MinonexFormatter.Deserialize(udata.UserDetails) as UserData;
				udata.MiddleName = extraData.MiddleName;
				udata.Street = extraData.Street;
				udata.City = extraData.City;
				udata.State = extraData.State;
				udata.Country = extraData.Country;
				udata.Company = extraData.Company;
				udata.Department = extraData.Department;
				udata.Office = extraData.Office;
				udata.Email = extraData.Email;
				udata.Phone = extraData.Phone;
				udata.Description = extraData.Description;
				udata.FullName = extraData.FullName;
				udata.POBox = extraData.POBox;
				udata.Zip = extraData.Zip;
			}

			sl.Add("username", udata.UserName);
			sl.Add("firstname", udata.FirstName);
			sl.Add("middlename", udata.MiddleName);
			sl.Add("lastname", udata.LastName);
			sl.Add("description", udata.Description);
			sl.Add("email", udata.Email);
			sl.Add("street", udata.Street);
			sl.Add("pobox", udata.POBox);
			sl.Add("city", udata.City);
			sl.Add("state", udata.State);
			sl.Add("zip", udata.Zip);
			// A country code not found in the Countries list is stored as "Other".
			if ( Countries.Instance.ExistsCode(udata.Country) )
				sl.Add("country", udata.Country);
			else
				sl.Add("country", "Other");
			sl.Add("company", udata.Company);
			sl.Add("department", udata.Department);
			sl.Add("office", udata.Office);
			sl.Add("phone", udata.Phone);

			string key;
			foreach (VirtualServiceComponentUserData vscu in services)
			{
				Minonex.CP.services.ServiceManager.GetVirtualServiceComponentUser(vscu);

				key = statusStr(vscu);
				LocalLog.Log("Adding prop: " + key);
				sl.Add(key, vscu.Status);

				key = versionStr(vscu);
				LocalLog.Log("Adding prop: " + key);
				sl.Add(key, vscu.ComponentVersion);
								
				// Each component's config entries are added under a key made of the component ID
				// plus the config key.
				foreach (string cdKey in (object[]) vscu.config.Keys)
				{
					object value = vscu.config[cdKey];

					System.Diagnostics.Trace.Write(" " + cdKey + "=" + value);

					key = keyStr(vscu, cdKey);
					sl.Add(key, value);
				}
				System.Diagnostics.Trace.WriteLine("");
			}

			return sl;
		}
		


		/// <summary>
		/// Overwrites the UserData of the passed info with the form values and returns that same
		/// instance.
		/// </summary>
		public UserInfo mapToUserInfo(UserInfo info)
		{
			IDictionary formProps = GetFormProperties();
			UserData udata = info.User;

			udata.UserName = (string)formProps["username"];
			udata.Email = (string)formProps["email"];
			udata.FirstName = (string)formProps["firstname"];
			udata.MiddleName = (string)formProps["middlename"];
			udata.LastName = (string)formProps["lastname"];
			// A trimmed middle name is included only if it is non-blank. For example, "Ann", " B
			// ", "Lee" gives "Ann B Lee", and a blank middle name gives "Ann Lee".
			if ( udata.MiddleName.Trim().Length > 0 )
				udata.FullName = string.Join(" ", new string[3] {udata.FirstName, udata.MiddleName.Trim(), udata.LastName});
			else
				udata.FullName = string.Join(" ", new string[2] {udata.FirstName, udata.LastName});
			udata.Description = (string)formProps["description"];
			udata.Street = (string)formProps["street"];
			udata.POBox = (string)formProps["pobox"];
			udata.City = (string)formProps["city"];
			udata.State = (string)formProps["state"];
			udata.Zip = (string)formProps["zip"];
			udata.Country = (string)formProps["country"];
			udata.Company = (string)formProps["company"];
			udata.Department = (string)formProps["department"];
			udata.Office = (string)formProps["office"];
			udata.Phone = (string)formProps["phone"];

			// This runs after every field is assigned, so the serialized UserDetails holds the
			// updated values.
			if ( Globals.IsAppliance )
			{
				string serializedCustomData = MinonexFormatter.Serialize(udata);
				udata.UserDetails = serializedCustomData;
			}

			return info;
		}
	}
}
