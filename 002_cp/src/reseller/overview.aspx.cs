/*
 * Shows one reseller's details as a read-only Modify-mode form without buttons. When the working
 * domain matches the reseller case-insensitively, it shows only the contact form and hides the
 * toolbar.
 */
namespace Minonex.CP.ispadmin.reseller {
	using System;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.CP.Lib;
	using Minonex.WVH;
	using System.Web.UI.WebControls;

	public class overview : ResellerBasePage {
		EditResellerForm _reseller_form;
		bool _owner_view = false;

		/// <summary>
		/// This uses _reseller_form, which only RenderCanvas creates, so RenderCanvas must run
		/// first.
		/// </summary>
		protected override void InitializePageData () {
			_reseller_form.LoadForm (ResellerInfo);
			Globals.LoginLevelData["ResellerName"] = ResellerInfo.Reseller.Name;
		}

		protected override void RenderCanvas()
		{
			//Show secondary nav
			SetDiveInToolbar (new SingularToolbar(ResellerInfo));

			Html output = new Html();

			// Both names are lowercased so that letter case alone never decides owner view.
			_owner_view =
			(Globals.WorkingDomain.ToLower () == ResellerName.ToLower ());
			if (_owner_view) {
				_reseller_form = new EditResellerContactInfoForm();

				//Hide toolbar in this case
				TopToolBar = null;
				HasTopToolBar = false;
			} else {
				_reseller_form = new EditResellerForm(ResellerInfo.Services);
			}

			_reseller_form.Mode = FormTableMode.Modify;
			HelpId = "overview_reseller";
			_reseller_form.HasButtons = false;

			output += _reseller_form;
			SetHtml (output);
		}
	}
}
