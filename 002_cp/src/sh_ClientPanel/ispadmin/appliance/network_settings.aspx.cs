namespace Minonex.CP.ispadmin.appliance
{
	using System;
	using Minonex.CP.Lib;
	using LanmeFen.UI;
	using Minonex.WVH;
        using Minonex.Win32;

	/// <summary>
	/// This page allows to edit network settings.
	/// <para>This page provides following admin specific to customize the WEBppliance
	/// <list type="bullet|number|table">
	///	<item>
	///		<description>Edit the Server Name</description>
	///	</item>
	///	<item>
	///		<description>Edit the Domain Name</description>
	///	</item>
	///		<item>
	///		<description>Edit details related to network settings</description>
	///	</item>
	/// </list>
	/// </para>
	/// </summary> 
	public class network_settings : ISPAdminPage
	{

		#region Private Members
		private NetworkSettingsSummaryTable _utbl;
		#endregion

		#region Public Methods

		/// <summary>
		/// Render the form
		/// </summary>
		public override void RenderForm()
		{
			Html body = new Html();
			_utbl = new NetworkSettingsSummaryTable();
            _utbl.HasButtons = false;
			HelpId = "appliance_network_setting";
			body += _utbl;
			SetHtml(body);

		}

        #endregion

        protected override void OnLoad(System.EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                EnsureChildControls();
                _utbl.LoadForm();
            }
            base.OnLoad(e);

        }

    }
}
