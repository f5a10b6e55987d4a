/*
 * Defines an editable form for a site's contact name, email and phone, plus a row for alert
 * addresses. LoadForm fills the contact rows from SiteInfo, and the LoadFormAlert overloads fill
 * only the alerts row. mapToSiteContactInfo reads the posted values back into a SiteContactInfo.
 */
namespace Minonex.CP.siteadmin {
	using System;
	using System.Collections;
			
	using LanmeFen.UI.FormTable;
	using LanmeFen.WVH;
	using Minonex.WVH;
    using System.Web.UI.WebControls;

	public class SiteInfoForm : FormTable {
		public SiteInfoForm() : base() {
		}

		protected override void OnInit(EventArgs e) {						
			Rows.Add(new SubtitleRow(_("MSGID_21")));
			Rows.Add(new TextBoxRow("contactname", _("MSGID_1155")));
 	        
			EmailRow emailRow = new EmailRow ("email", _("MSGID_584"),FormTableFlags.ReadOnly);
			emailRow.EmbeddedHelpMsg = _("MSGID_33733AC1");
			Rows.Add(emailRow);
 
			Rows.Add(new TextBoxRow("phone", _("MSGID_943")));

			// Alert Notification
			Rows.Add(new SubtitleRow(_("MSGID_792")));
			// Alert addresses use an email row with a fixed 175-point input width and its own
			// embedded help message.
			EmailRow alertRow = new EmailRow("alerts", _("MSGID_1111"), FormTableFlags.ReadOnly);
			alertRow.InputWidth = Unit.Point(175);
			alertRow.EmbeddedHelpMsg = _("MSGID_1EA5761");
			Rows.Add(alertRow);
		}

		/// <summary>
		/// Used when no settings are available: sets the alerts row to an empty string.
		/// </summary>
		public void LoadFormAlert() {
			Hashtable email = new Hashtable();
			email.Add("alerts", "");
			this.SetFormProperties(email);
		}

		/// <summary>
		/// If the data has no "alerts" key, an empty table is passed and no row value is set.
		/// </summary>
		public void LoadFormAlert(EDictionary data) {
			Hashtable email = new Hashtable();
			if(data.ContainsKey("alerts")) {
				email.Add("alerts", data["alerts"]);
			}
			this.SetFormProperties(email);
		}

		public void LoadForm(SiteInfo info) { 
			SortedList props = mapFromSiteInfo(info); 
			SetFormProperties(props);
		}					
		
		/// <summary>
		/// Only contactname, email and phone match rows defined in OnInit; displayname and domain
		/// are also included in the list.
		/// </summary>
		public SortedList mapFromSiteInfo(SiteInfo info) {
			SortedList siteInfo = new SortedList();
			SiteData site = info.Site;
			siteInfo.Add("displayname", site.DisplayName);
			siteInfo.Add("domain", site.Name);
			siteInfo.Add("contactname", site.ContactName);
			siteInfo.Add("email", site.ContactEmail);
			siteInfo.Add("phone", site.ContactPhone);
			return siteInfo;
		}

		public SiteContactInfo mapToSiteContactInfo() {
			IDictionary props = GetFormProperties();
			return mapToSiteContactInfo(props);
		}
			
		/// <summary>
		/// A key missing from the properties yields null for that field; a value that is not a
		/// string makes the cast throw.
		/// </summary>
		private SiteContactInfo mapToSiteContactInfo(IDictionary properties) {
			SiteContactInfo info = new SiteContactInfo();
			info.Name	 	= (string) properties["contactname"];
			info.Email	 	= (string) properties["email"];
			info.Phone	 	= (string) properties["phone"];
			return info;
    }
    
	}
}
