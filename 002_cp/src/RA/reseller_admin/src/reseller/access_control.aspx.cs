/*
 * Shows a reseller's access settings as an edit form and applies the changes through the
 * provisioning engine. RenderCanvas builds the form, gives it the current reseller and hooks its
 * command event. InitializePageData then fills the form's checkboxes from ResellerInfo, using the
 * form that RenderCanvas created. On "save", mapToResellerInfo copies the checkboxes into a fresh
 * ResellerData. A change to the suspended state goes through SuspendReseller or ResumeReseller.
 * Administrative access and sub-reseller changes are written onto the current reseller record
 * through SetResellerInfo, so its other fields are kept.
 */
namespace Minonex.CP.ispadmin.reseller 
{
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

using Minonex.WVH;

using Minonex.CP;
using LanmeFen;
using LanmeFen.DataBase;


	/// <summary>
	/// Summary description for access_control.
	/// </summary>
	[SecRoleAccess(SecondaryLoginRole.RESELLER_ADMIN_SERVER_GROUP)]
	public class access_control : ResellerBasePage
	{
        private AccessControlForm _access_control_form;

		protected override void InitializePageData()
		{
			_access_control_form.LoadForm(ResellerInfo);
		}

		protected override void RenderCanvas()
		{
			Html html = new Html();
			_access_control_form = new AccessControlForm();

			_access_control_form.Title = _("MSGID_20");
			HelpId = "access_control";
			
			_access_control_form.Mode = FormTableMode.EditForm;
			_access_control_form.Command += new CommandEventHandler(FormTable_Command);

			_access_control_form.ResellerData = ResellerInfo.Reseller;
			
			html += _access_control_form;
			SetHtml(html);
		}

		private void FormTable_Command(Object sender, CommandEventArgs ce)
		{
			switch (ce.CommandName)
			{
				case "cancel":
					Response.Redirect(ReturnUrl.ToString(), false);
					break;
				case "save":
					if (Page.IsValid)
						UpdateAccessControlInfo();
					break;
			}
		}
		


        
		private void UpdateAccessControlInfo()
		{
			ResellerInfo info = _access_control_form.mapToResellerInfo();
			ResellerData data = info.Reseller;
			
			bool refresh = false;
			// mapToResellerInfo never sets EnableServices, so it is copied from the current
			// record.
			data.EnableServices = this.ResellerInfo.Reseller.EnableServices;
			// The old values are read now because RefreshResellerInfo may replace ResellerInfo
			// before the comparisons below.
			bool is_suspended = this.ResellerInfo.Reseller.IsSuspended;
			bool is_administrative_access = this.ResellerInfo.Reseller.AdministrativeAccess;
			bool is_enable_sub_resellers = this.ResellerInfo.Reseller.EnableSubResellers;

			// The engine is called only when the "isenabled" checkbox differs from the stored
			// state. For example, stored false and unchecked maps to IsSuspended true, which
			// differs, so SuspendReseller runs.
			if (data.IsSuspended != is_suspended)
			{
				if (data.IsSuspended)
				{
					try
					{
						ProvEngine.SuspendReseller(this.ResellerInfo.Reseller.OUID);
						refresh = true;
					}
					catch (Exception ex)
					{
						// The redirect passes false, so the response is not ended and the method
						// goes on to the checks below with refresh still false.
						SetErrorMessage(_("MSGID_604"), ex);
						Response.Redirect("access_control.aspx", false);						
					}
				}
				else
				{
					try
					{
						ProvEngine.ResumeReseller(this.ResellerInfo.Reseller.OUID);
						refresh = true;
					}
					catch (Exception ex)
					{
						SetErrorMessage(_("MSGID_725"), ex);
						Response.Redirect("access_control.aspx", false);						
					}
				}
			}

			if (refresh) RefreshResellerInfo();
			// The sub-reseller flag counts only when it was off before, so this page can switch it
			// on but never off.
			if(data.AdministrativeAccess != is_administrative_access ||
				(is_enable_sub_resellers == false && data.EnableSubResellers != is_enable_sub_resellers))
			{
				if (refresh) RefreshResellerInfo();

				//make sure that you only modify the flag you need
				info.Reseller = this.ResellerInfo.Reseller;
				// Only these two flags are taken from the form; every other field keeps its
				// current value.
				info.Reseller.AdministrativeAccess = data.AdministrativeAccess;
				if(info.Reseller.EnableSubResellers == false)
					info.Reseller.EnableSubResellers = data.EnableSubResellers;
				
				info.Services = this.ResellerInfo.Services;
				try
				{
					// Empty arrays are passed, so no services are created and no service keys are
					// sent.
					ProvEngine.SetResellerInfo(this.ResellerInfo.Reseller.OUID, 
						info.Reseller, new CreateResellerServiceInfo[0],
						new ResellerServiceKey[0]);
				}
				catch (Exception ex)
				{
					SetErrorMessage(_("MSGID_548"), ex);
					Response.Redirect("access_control.aspx", false);						
					// The return skips the redirect to ReturnUrl after a failed update.
					return;
				}
			}

			Response.Redirect(ReturnUrl.ToString(), false);
		}
	}


	#region AccessControlForm
	/// <summary>
	/// Edit form with three checkbox rows keyed "isenabled", "administrativeaccess" and
	/// "createsubresellers". LoadForm and mapToResellerInfo read and write these same keys.
	/// </summary>
	internal class AccessControlForm : LanmeFen.UI.FormTable.FormTable 
	{
		private LanmeFen.UI.FormTable.CheckBoxRow m_enable_resellers;

		private ResellerData 	m_ResellerData;

		protected bool HasEnabledSubResellers 
		{
			get { return ResellerData.EnableSubResellers;}
		}
        
		public ResellerData ResellerData 
		{
			set { m_ResellerData = value; }
			get { return m_ResellerData;  }
		}

		protected override void OnInit(EventArgs e)
		{
			/* General Info */
			Rows.Add(new SubtitleRow(_("MSGID_291")));

			CheckBoxRow resellerIsEnabled = new CheckBoxRow("isenabled", _("MSGID_158"));
			resellerIsEnabled.EmbeddedHelpMsg = _("MSGID_37F68901");
			Rows.Add(resellerIsEnabled);

			/*Administration*/
			Rows.Add(new SubtitleRow(_("MSGID_152")));

			CheckBoxRow isAdministrativeAccess = new CheckBoxRow("administrativeaccess", _("MSGID_444"));
			isAdministrativeAccess.EmbeddedHelpMsg = _("MSGID_3111AD1");
			Rows.Add(isAdministrativeAccess);

			/* Reseller features */
			if (ResellerAdminGlobals.HasNLevelResellers)
			{
				Rows.Add(new SubtitleRow(_("MSGID_857")));

				m_enable_resellers = new CheckBoxRow("createsubresellers", _("MSGID_1063"));
				// ResellerData must be set before OnInit runs. Once sub-resellers are enabled, the
				// checkbox is shown disabled and cannot be cleared.
				if (HasEnabledSubResellers)
				{
					m_enable_resellers.EditStyle = FormTableRowStyle.Disabled;
				}
				Rows.Add(m_enable_resellers);
			}
		}

		public void LoadForm(ResellerInfo info)
		{
			SortedList Props = new SortedList();

			ResellerData reseller = info.Reseller;
			Props.Add("isenabled", !reseller.IsSuspended);
			Props.Add("administrativeaccess", reseller.AdministrativeAccess);
			Props.Add("createsubresellers", reseller.EnableSubResellers);

			SetFormProperties(Props);
		}

		
		/*
		 * Data binding information 
		 */
		public ResellerInfo mapToResellerInfo()
		{
			IDictionary properties = GetFormProperties();
			ResellerInfo info = new ResellerInfo();
            
			ResellerData reseller = new ResellerData();
			info.Reseller = reseller;

			reseller.IsSuspended = !(bool) properties["isenabled"];
			reseller.AdministrativeAccess = (bool) properties["administrativeaccess"];
		
			// Without N-level resellers the "createsubresellers" row is never added, so its value
			// is not read.
			if (ResellerAdminGlobals.HasNLevelResellers)
			{
				reseller.EnableSubResellers = (bool) properties["createsubresellers"];
			}
			return info;
		}
	}

	#endregion
}
