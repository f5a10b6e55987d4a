/*
 * Builds a display-only form that summarises a site: basic identity, admin access, contact
 * details, alert recipients and one link per service. OnInit defines the rows. mapFromSiteInfo
 * builds a SortedList whose keys match the row names. LoadForm passes that list to
 * SetFormProperties to fill the rows. The service rows and the service values come from two
 * different arrays: the constructor's array and info.Services. Their entries pair up by position,
 * so the two arrays must list the same services in the same order.
 */
namespace Minonex.CP.siteadmin {
	using System;
	using System.Collections;
			
	using LanmeFen.UI.FormTable;
	using LanmeFen.WVH;
	using Minonex.WVH;
        using Minonex.CP.Lib;

	public class SiteSummaryOverviewForm : FormTable {
		/// <summary>
		/// Starts as an empty array rather than null, so OnInit can read services.Length when the
		/// parameterless constructor was used.
		/// </summary>
		private VirtualServiceInfo[] services = new VirtualServiceInfo[0];
                
		public SiteSummaryOverviewForm() {
			this.Title = _("MSGID_347");
			this.Mode = FormTableMode.DisplayOnly;
			this.HasButtons = false;
		}

                /// <summary>
                /// The array given here only drives the service links built in OnInit; the link
                /// texts come from the SiteInfo later passed to LoadForm.
                /// </summary>
                public SiteSummaryOverviewForm(VirtualServiceInfo[] svcs) : this() {
                	this.services = svcs;
                }

		protected override void OnInit(EventArgs e) {
								
			// Basic Information
			Rows.Add(new SubtitleRow(_("MSGID_244")));
			TextBoxRow displayNameRow = new TextBoxRow("displayname", _("MSGID_1146"), FormTableFlags.ReadOnly);
			Rows.Add(displayNameRow);

                        FQDNRow row = new FQDNRow("domain", _("MSGID_137"), FormTableFlags.ReadOnly);
                        row.EditStyle = FormTableRowStyle.ReadOnly;
			Rows.Add(row);
					
			// The short-name row exists only when Globals.HasShortName is set, though
			// mapFromSiteInfo always supplies a "shortname" value.
			if(Globals.HasShortName)
			{
				ShortNameRow shortRow = new ShortNameRow("shortname", _("MSGID_1A2BEF42"),FormTableFlags.ReadOnly);
				shortRow.EditStyle = FormTableRowStyle.ReadOnly ;
				Rows.Add(shortRow);
			}

			// Admin Access
			Rows.Add(new SubtitleRow(_("MSGID_261")));							
			CheckBoxRow orgEnableRow = new CheckBoxRow("orgEnabled", _("MSGID_1079"));
			Rows.Add(orgEnableRow);
		  
		        // Contact Information
			Rows.Add(new SubtitleRow(_("MSGID_21")));
			Rows.Add(new TextBoxRow("contactname", _("MSGID_1155"))); 
			Rows.Add(new EmailRow("email", _("MSGID_584")));
			Rows.Add(new TextBoxRow("phone", _("MSGID_943")));

			// Alert Notification
			Rows.Add(new SubtitleRow(_("MSGID_792")));
			Rows.Add(new TextBoxRow("alerts", _("MSGID_1111")));

            // Services 
			if(Globals.HasServices && services.Length > 0) {
				Rows.Add(new SubtitleRow(_("MSGID_23")));
				// Row names run "service0", "service1", … in array order and must match the keys
				// mapFromSiteInfo generates; e.g. two services give service0 and service1, each
				// linking to service_overview.aspx with that service's ID.
				int counter = 0;
				foreach(VirtualServiceInfo svc in services) {
					string url = String.Format("../services/service_overview.aspx?serviceID={0}",
									svc.ServiceID.ID);
					Rows.Add(new HyperLinkRow("service"+counter, "", url));
					counter++;
				}
			}
		}

		public void LoadForm(SiteInfo info, EDictionary settings) {
			SortedList props = mapFromSiteInfo(info, settings); 
			SetFormProperties(props);
		}					
		
		/// <summary>
		/// SortedList.Add throws on a repeated key, so every key here, including the numbered
		/// service keys, must be distinct.
		/// </summary>
		public SortedList mapFromSiteInfo(SiteInfo info, EDictionary settings) {			
			SortedList ret = new SortedList();
			SiteData site = info.Site;
			ret.Add("displayname", site.DisplayName);
			ret.Add("domain", site.Name);
			ret.Add("shortname", site.ShortName);
			ret.Add("contactname", site.ContactName);
			ret.Add("email", site.ContactEmail);
			ret.Add("phone", site.ContactPhone);
			ret.Add("orgEnabled", site.AdministrativeAccess);
			ret.Add("svcEnabled", site.EnableServices);
			// "alerts" is copied only when the settings hold it; otherwise the alerts row gets no
			// value from this list.
			if(settings.ContainsKey("alerts"))
				ret.Add("alerts", settings["alerts"]);
			if(Globals.HasServices && info.Services.Length > 0) {
				int counter = 0;
				foreach(VirtualServiceInfo vs in info.Services) {
					// The link text is the translated service display name followed by a space and
					// the version.
					ret.Add("service"+counter, String.Format("{0} {1}",
							_(vs.VirtualService.ServiceDisplayName),
							vs.VirtualService.ServiceVersion));
					counter++;
				}
			}

			return ret;
		}
	}
}
