namespace Minonex.CP.ispadmin.appliance
{
	using System;
	using Minonex.CP.ispadmin.appliance;
	using Minonex.CP.Lib;
	using LanmeFen.UI;
	using Minonex.WVH;

	/// <summary>
	/// This page allows changing time zone.
	/// <para>This page provides following admin specific to customize the WEBppliance
	/// <list type="bullet|number|table">
	///	<item>
	///		<description>Edit the Time Zone.</description>
	///	</item>
	/// </list>
	/// </para>
	/// </summary> 	
	public class system_time : ISPAdminPage
	{

		#region Private Members
		private SystemTimeTable _utbl;
		#endregion

        public override void RenderForm()
        {
            Html body = new Html();

            _utbl = new SystemTimeTable();
			_utbl.HasButtons = false;
            
            HelpId = "appliance_system_time";

            body += _utbl;
            SetHtml(body);
        }


        protected override void OnLoad(System.EventArgs e)
        {
           

			if (!Page.IsPostBack )
			{
				EnsureChildControls();
				_utbl.LoadForm();
			}
			base.OnLoad(e);

		}
    }
}
