namespace Minonex.CP.ispadmin.reseller {
	using System;
	using System.Collections;
	using Minonex.WVH;
	using LanmeFen.UI.FormTable;

	public class EditResellerContactInfoForm : EditResellerForm {

		public EditResellerContactInfoForm () {
		}

		protected override void OnInit(EventArgs e) {
			Title = _("MSGID_21");

			Rows.Add(new TextBoxRow ("contactname",
									_("MSGID_1035")));
			Rows.Add(new EmailRow ("email",
									_("MSGID_584")));
			Rows.Add(new TextBoxRow ("phone",
									_("MSGID_943")));
		}

		//returns a new reselelrdata with the
		//property values from this form
		//non-exposed props are set to defaults
		public override ResellerData GetResellerData() {
			return GetResellerData( new ResellerData() );
		}

		//sets the passed in resselerd data's properties
		//to those values found in the form
		public override ResellerData GetResellerData(ResellerData data) {
			IDictionary form = GetFormProperties ();

			data.ContactEmail = (string)form["email"];
			data.ContactPhone = (string)form["phone"];
			data.ContactName = (string)form["contactname"];

			return data;
		}
	}
}
