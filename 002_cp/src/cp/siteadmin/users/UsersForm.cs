/*
 * Form for viewing or editing one user's account, name, address and contact details, and for
 * converting between its field values and UserInfo. OnInit lays out the rows according to Mode.
 * NEW shows combined "completename" and "completeaddr" fields, while other modes show separate
 * name and address parts with a country list. mapFromUserInfo builds a key-to-value list that
 * LoadForm hands to SetFormProperties, and mapToUserInfo reads the field values back into a new
 * UserInfo. On appliances, extra details travel as a serialized UserData in UserDetails: they are
 * unpacked when loading and packed when saving.
 */
using System;
using System.Collections;
using LanmeFen;
using LanmeFen.I18N;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.CP.Lib;
using Minonex.WVH;

namespace Minonex.CP.siteadmin.users
{
	public class UsersForm : FormTable
	{
		/// <summary>
		/// Kept as fields so OnInit can lock the enabled and site-admin checkboxes after adding
		/// them.
		/// </summary>
		private CheckBoxRow m_enabled_cb;
		private CheckBoxRow m_siteadmin_cb;

		/// <summary>
		/// Both this and IsBuiltInAdmin read UserData, so it must be assigned before OnInit
		/// evaluates them.
		/// </summary>
		protected bool IsSelf
		{
			get
			{
				return UserData.UserName == Globals.WorkingUsername;
			}
		}

		protected bool IsBuiltInAdmin
		{
			get
			{
				return UserData.IsPersistent;
			}
		}

		/// <summary>
		/// Decides whether OnInit adds the address and organization rows; the parameterless
		/// constructor turns it on.
		/// </summary>
		protected bool ShowAddress;

		public UsersForm() 
		{
			ShowAddress = true;
		}

		public UsersForm(bool showAddress) : this()
		{
			this.ShowAddress = showAddress;
		}

		private Minonex.WVH.UserData m_UserData = null;
		public Minonex.WVH.UserData UserData
		{
			get 
			{
				return m_UserData;
			}

			set
			{
				m_UserData = value;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			Title = _("MSGID_455");

			TextBoxRow username = new TextBoxRow("username", _("MSGID_179"));
			// The username is shown but is not editable in any mode.
			username.EditStyle = FormTableRowStyle.NonEditable;
			Rows.Add(username);

			if (Mode == FormTableMode.NEW)
			{
				Rows.Add(new TextBoxRow("completename", _("MSGID_364")));
			}
			else
			{
				Rows.Add(new TextBoxRow("firstname", _("MSGID_957")));
				Rows.Add(new TextBoxRow("middlename", _("MSGID_258")));
				Rows.Add(new TextBoxRow("lastname", _("MSGID_415")));
			}

			m_enabled_cb = new CheckBoxRow("enabled", _("MSGID_159"));
			Rows.Add(m_enabled_cb);
			// An admin cannot disable their own account, and the persistent built-in admin cannot
			// be disabled from this form at all.
			if (IsSelf || IsBuiltInAdmin)
			{
				m_enabled_cb.EditStyle = FormTableRowStyle.NonEditable;
			}

			m_siteadmin_cb = new CheckBoxRow("siteadmin", _("MSGID_682"));
			Rows.Add(m_siteadmin_cb);
			// Only the working user's own account has the site-admin box locked, so a built-in
			// admin who is not the working user can still be changed here.
			if (IsSelf)
			{
				m_siteadmin_cb.EditStyle = FormTableRowStyle.NonEditable;
			}

			if (ShowAddress)
			{
				Rows.Add(new SubtitleRow(_("MSGID_313")));
				if (Mode == FormTableMode.NEW)
				{
					Rows.Add(new TextBoxRow("completeaddr", _("MSGID_313")));
				}
				else
				{
					Rows.Add(new TextBoxRow("street", _("MSGID_632")));
					Rows.Add(new TextBoxRow("city", _("MSGID_390")));
					Rows.Add(new TextBoxRow("state", _("MSGID_373F108A")));
					DropDownListRow country =
						new DropDownListRow("country", _("MSGID_1124"));
		    
					string[] codes =
						Countries.Instance.CountryCodes;
					string[] names =
						Countries.Instance.CountryNames;
		    
					// Codes and names are paired by index, so the two arrays must line up and have
					// equal length.
					for (int i = 0; i < codes.Length; i++)
					{
						country.AddItem(codes[i], names[i]);
					}
		   
					Rows.Add(country);
				}
				Rows.Add(new TextBoxRow("company", _("MSGID_868")));
				Rows.Add(new TextBoxRow("department", _("MSGID_1100")));
				Rows.Add(new TextBoxRow("office", _("MSGID_447")));
		
			}
			
			Rows.Add(new LanmeFen.UI.FormTable.SubtitleRow(_("MSGID_21")));
			Rows.Add(new EmailRow("email", _("MSGID_609")));
			Rows.Add(new TextBoxRow("phone", _("MSGID_943")));
			TextBoxRow desc = new TextBoxRow("desc", _("MSGID_535"));
			desc.Rows = 5;
			Rows.Add(desc);
		}

		public void LoadForm(UserInfo info)
		{
			// The keys in the list must match the row names added in OnInit for SetFormProperties
			// to place the values.
			SortedList l = mapFromUserInfo(info);
			SetFormProperties(l);
		}

		public SortedList mapFromUserInfo(UserInfo info)
		{		
			SortedList l = new SortedList();
            
			// This is the caller's UserData object, so the appliance merge and the null-to-empty
			// replacements below change it in place.
			UserData user = info.User;
			l.Add("username", user.UserName);
			l.Add("enabled", user.Enabled);

			// On appliances the serialized details override the plain fields listed below; the
			// username, first and last name, enabled flag and admin flag still come from the
			// record itself.
			if (Globals.IsAppliance && user.UserDetails != null)
			{
				UserData ud = MinonexFormatter.Deserialize(user.UserDetails) as UserData;
				user.MiddleName = ud.MiddleName;
				user.Street = ud.Street;
				user.City = ud.City;
				user.State = ud.State;
				user.Country = ud.Country;
				user.Company = ud.Company;
				user.Department = ud.Department;
				user.Office = ud.Office;
				user.Email = ud.Email;
				user.Phone = ud.Phone;

				user.Description = ud.Description;
				user.FullName = ud.FullName;
				user.POBox = ud.POBox;
				user.Zip = ud.Zip;
			}
			l.Add("email", user.Email);
			if (Mode == FormTableMode.NEW)
			{
				l.Add("completename", user.FullName);
			}
			else
			{
				l.Add("firstname", user.FirstName);
				l.Add("middlename", user.MiddleName);
				l.Add("lastname", user.LastName);
			}
			l.Add("desc", user.Description);
			
			// Example: Street "1 Main St", City "", State "CA" and a country whose name is
			// "France" give "1 Main St, CA, France", because each separator follows only a
			// non-empty part.
			if (Mode==FormTableMode.NEW)
			{
				// in NEW mode, produce a complete address string

				String countryName = "";
				// check if any null values exist
				if (user.Street==null)
					user.Street="";
				if (user.City==null)
					user.City="";
				if (user.State==null)
					user.State="";
				// A null country is replaced by the code "ot" before the name lookup.
				if (user.Country==null)
					user.Country="ot";

				countryName = Countries.Instance.GetName(user.Country);


				// A country whose looked-up name is "Other" adds nothing to the combined string.
				l.Add("completeaddr",user.Street +
					(user.Street.Equals("")?"":", ")+user.City+
					(user.City.Equals("")?"":", ")+user.State+
					(user.State.Equals("")?"":", ")+
					(countryName == "Other" ? "":countryName));
			}
			else
			{
				l.Add("street", user.Street);
				l.Add("city", user.City);
				l.Add("state", user.State);
				// Codes that Countries does not know are sent to the form as "Other".
				if (Countries.Instance.ExistsCode(user.Country))
				{
					l.Add("country", user.Country);
				}
				else
				{
					l.Add("country", "Other");
				}
			}
			l.Add("company", user.Company);
			l.Add("department", user.Department);
			l.Add("office", user.Office);
			l.Add("phone", user.Phone);
			l.Add("siteadmin", user.IsAdmin);
			return l;
		}

		public UserInfo mapToUserInfo()
		{
			IDictionary properties = GetFormProperties();
			return mapToUserInfo(properties);
		}

		/// <summary>
		/// The casts assume every key is present: a missing "enabled" or "siteadmin" cannot be
		/// unboxed to bool, and a missing "middlename" fails at the Trim call below.
		/// </summary>
		public UserInfo mapToUserInfo(IDictionary properties)
		{
			UserInfo info = new UserInfo();
			UserData user = new UserData();
			info.User = user;
			user.UserName = (string)properties["username"];
			user.Email = (string)properties["email"];

			user.Enabled = (bool)properties["enabled"];
			user.FirstName = (string)properties["firstname"];
			user.MiddleName = (string)properties["middlename"];
			user.LastName = (string)properties["lastname"];
            
			// if the full name has a middle name...
			if (user.MiddleName.Trim().Length > 0)
			{
				// Example: "Ann", " B ", "Lee" gives "Ann B Lee", while a blank or all-space
				// middle name gives "Ann Lee".
				string[] name =
				{user.FirstName, user.MiddleName.Trim(), user.LastName};
				user.FullName = String.Join(" ", name);
			}
			else // otherwise, join just the first and last.
			{
				string[] name =
				{user.FirstName, user.LastName};
				user.FullName = String.Join(" ", name);
			}

			user.Description = (string)properties["desc"];
			user.Street = (string)properties["street"];
			user.City = (string)properties["city"];
			user.State = (string)properties["state"];
			user.Country = (string)properties["country"];
			user.Company = (string)properties["company"];
			user.Department = (string)properties["department"];
			user.Office = (string)properties["office"];
			user.Phone = (string)properties["phone"];
			user.IsAdmin = (bool)properties["siteadmin"];

			// Serialization happens after all fields are set and before UserDetails is assigned,
			// so the stored details hold every field but not themselves.
			if (Globals.IsAppliance)
			{
				string details = MinonexFormatter.Serialize(user);
				user.UserDetails = details;
			}
			return info;
		}
	}
}
