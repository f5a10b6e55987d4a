/*
 * Builds the organization form and moves data between it and SiteInfo objects. OnInit decides
 * which rows exist from the form mode, the HasShortName setting, the title and whether the
 * custom-label texts are non-empty. LoadForm then fills those rows by key from a SiteInfo, and the
 * two mapToSiteInfo overloads read them back. The keys in all three must match the row names in
 * OnInit, and each repeats the mode check around the service checkboxes so that the bool casts run
 * only when those rows exist.
 */
namespace Minonex.CP.ispadmin.sites
{

	using System;
	using System.Collections;
	using LanmeFen.UI.FormTable;
	using LanmeFen.UI;
	using LanmeFen;
	using Minonex.WVH;
	using Minonex.CP;
	using Minonex.CP.Lib;

	public class SitesForm : FormTable

	{

		private CheckBoxRow svcs_enabled_row;

		protected override void OnInit(EventArgs e)
		{
			// Organization Information
			this.Rows.Add(new SubtitleRow( _("MSGID_244")));
			TextBoxRow displayName = new TextBoxRow ("displayname", _("MSGID_1035"), FormTableFlags.Required);
			this.Rows.Add(displayName);
			FQDNRow fqdn = new FQDNRow("domain", _("MSGID_821"), FormTableFlags.Required);
			// The domain is shown but disabled, so it cannot be edited in this form.
			fqdn.EditStyle = FormTableRowStyle.Disabled;
			this.Rows.Add(fqdn);
			if (Globals.HasShortName)
			{
				TextBoxRow shortName = new TextBoxRow("shortname", _("MSGID_1A2BEF42"), FormTableFlags.Required);
				shortName.EditStyle = FormTableRowStyle.Disabled;
				this.Rows.Add(shortName);
			}
			// The IP address and home directory rows appear only in create mode and only when the
			// form's title is not "General Information".
			if (this.Mode == LanmeFen.UI.FormTable.FormTableMode.create && this.Title != "General Information" )
			{
				this.Rows.Add(new TextBoxRow ("ip", _("MSGID_252ADB65")));
			}
			if (this.Mode == LanmeFen.UI.FormTable.FormTableMode.create && this.Title != "General Information") 
			{
				this.Rows.Add(new TextBoxRow ("domainfst", _("MSGID_252ADB67")));
			}
			// Contact Information
			this.Rows.Add(new SubtitleRow( _("MSGID_21")));
			TextBoxRow contactname = new TextBoxRow("contactname", _("MSGID_1035"));
			this.Rows.Add(contactname);
			EmailRow email  = new EmailRow("email", _("MSGID_584"), FormTableFlags.Required);
			email.EmbeddedHelpMsg = _("MSGID_5EF73E9");
			this.Rows.Add(email);
			this.Rows.Add(new TextBoxRow("phone", _("MSGID_943")));

			// Adding custom labels section

			if ((_("MSGID_22B6AE14")).ToString() != "")
			{
				this.Rows.Add(new SubtitleRow( _("MSGID_22B6AE14")));
			}

			if ((_("MSGID_13E31329")).ToString() != "")
			{
				TextBoxRow customField1 = new TextBoxRow("custom_field_1", _("MSGID_13E31329"));
				this.Rows.Add(customField1);
			}

			if (_("MSGID_252ADB69") != "")
			{
				TextBoxRow customField2 = new TextBoxRow("custom_field_2", _("MSGID_252ADB69"));
				this.Rows.Add(customField2);
			}

			if (this.Mode != FormTableMode.save) {
				this.Rows.Add(new SubtitleRow( _("MSGID_20")));
				svcs_enabled_row = new CheckBoxRow("servicesenabled", _("MSGID_786") );
				this.Rows.Add(svcs_enabled_row);
				this.Rows.Add(new CheckBoxRow("administrativeaccess", _("MSGID_886") ));
			}
		}

		public void LoadForm(SiteInfo info) {

			// SortedList.Add throws on a duplicate key, so each row key must be written only once.
			System.Collections.SortedList formPropsMap = new System.Collections.SortedList();

			SiteData site = info.Site;

			formPropsMap.Add("displayname", info.Site.DisplayName);
			formPropsMap.Add("domain", info.Site.Name);
			if (Globals.HasShortName) 
			{
				formPropsMap.Add("shortname", info.Site.ShortName);
			}
			formPropsMap.Add("contactname", site.ContactName);
			formPropsMap.Add("email", site.ContactEmail);
			formPropsMap.Add("phone", site.ContactPhone);

			formPropsMap.Add("custom_field_1", site.CustomField1);
			formPropsMap.Add("custom_field_2", site.CustomField2);

			if (this.Mode != FormTableMode.save) {
				formPropsMap.Add("servicesenabled", site.EnableServices );
				formPropsMap.Add("administrativeaccess", site.AdministrativeAccess );
				// The IP comes from the config of the service named WebHosting; with no such
				// service the value is an empty string.
				formPropsMap.Add("ip", this.GetServiceInfo(info, "WebHosting", "ip") );
			}
			if (this.Mode == FormTableMode.create) {
				// The home directory is cut back to its parent by dropping everything from the
				// last backslash. For example, D:\web\example becomes D:\web. A non-empty value
				// must contain a backslash, because an index of -1 would make Substring throw.
				string domainfst = GetServiceInfo(info, "WebHosting", "homedir" );
				if (domainfst != "") {
					int index = domainfst.LastIndexOf("\\");
					domainfst = domainfst.Substring( 0, index );
				}

				formPropsMap.Add("domainfst", domainfst);
			}

			this.SetFormProperties(formPropsMap);
		}


		/// <summary>
		/// Returns the named config entry of the first service whose Name matches, or an empty
		/// string when no service matches.
		/// </summary>
		private string GetServiceInfo(SiteInfo info, string serviceName, string configElement) {
			foreach (VirtualServiceInfo service in info.Services) 
			{
				if (service.Name == serviceName) 
				{
					return( (string)service.VirtualService.config[ configElement ] );
				}
			}
			return ("");
		}

		/// <summary>
		/// Builds a new SiteInfo from the posted form values. The bool casts run only outside save
		/// mode, matching OnInit, because unboxing a missing checkbox value would throw.
		/// </summary>
		public SiteInfo mapToSiteInfo()
		{

			System.Collections.IDictionary formPropsMap = this.GetFormProperties();
			SiteInfo info = new SiteInfo();

			SiteData site = new SiteData();
			info.Site = site;
			site.DisplayName = (string)formPropsMap["displayname"];
			site.Name = (string)formPropsMap["domain"];
			if (Globals.HasShortName)
			{
				site.ShortName = (string)formPropsMap["shortname"];
			}
			site.ContactName = (string)formPropsMap["contactname"];
			site.ContactEmail = (string)formPropsMap["email"];
			site.ContactPhone = (string)formPropsMap["phone"];

			// Map custom labels back to info.

			site.CustomField1 = (string)formPropsMap["custom_field_1"];
			site.CustomField2 = (string)formPropsMap["custom_field_2"];

			if (this.Mode != FormTableMode.save) {

				site.EnableServices = (bool)formPropsMap["servicesenabled"];
				site.AdministrativeAccess = (bool)formPropsMap["administrativeaccess"];
			}

			return (info);
		}

		/// <summary>
		/// Writes the form values into the given SiteInfo's existing Site and returns the same
		/// object. The caller's instance is changed in place, and its other data, such as Services,
		/// is kept.
		/// </summary>
		public SiteInfo mapToSiteInfo(SiteInfo originalInfo)
		{

			System.Collections.IDictionary formPropsMap = this.GetFormProperties();
			SiteInfo info = originalInfo;

			SiteData site = info.Site;
			site.DisplayName = (string)formPropsMap["displayname"];
			site.Name = (string)formPropsMap["domain"];
			// Without short names, the domain stands in for the short name.
			if (Globals.HasShortName)
			{
				site.ShortName = (string)formPropsMap["shortname"];
			}
			else
			{
				site.ShortName = (string)formPropsMap["domain"];
			}
			site.ContactName = (string)formPropsMap["contactname"];
			site.ContactEmail = (string)formPropsMap["email"];
			site.ContactPhone = (string)formPropsMap["phone"];

			// Map custom labels back to info.

			site.CustomField1 = (string)formPropsMap["custom_field_1"];
			site.CustomField2 = (string)formPropsMap["custom_field_2"];

			if (this.Mode != FormTableMode.save) {

				site.EnableServices = (bool)formPropsMap["servicesenabled"];
				site.AdministrativeAccess = (bool)formPropsMap["administrativeaccess"];

			}

			return (info);
		}
	}


}	// namespace Minonex.CP.ispadmin.sites
