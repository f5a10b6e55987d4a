/*
 * View form for the ISP-level FrontPage switches. It builds the same four checkbox ids as the edit
 * form, each with LabelStyle as its edit style, and fills them from a FrontPageSCIConfig in
 * LoadForm. On error it swaps them for a single status row and sets FormStatus to -1.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;

namespace Minonex.Services.FrontPage
{
	public class FrontPageISPOverviewForm :  LanmeFen.UI.FormTable.FormTable
	{
		private int     FormStatus = 0;

		public FrontPageISPOverviewForm()
		{
			FormStatus = 0;
		}		
		
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{			
			// Add the SubjectTitle at the top
			Rows.Add(new SubtitleRow(_("MSGID_WVH_1EC52057")));
			CheckBoxRow NoIndexRow = new  CheckBoxRow("NoIndexServer",_("MSGID_WVH_2A53F02A")); 
			// LabelStyle is applied to each of the four rows, the same style the StatusBar row
			// uses in SetErrorMessage.
			NoIndexRow.EditStyle = FormTableRowStyle.LabelStyle;
			Rows.Add(NoIndexRow);
			CheckBoxRow RestrictWAV = new CheckBoxRow("RestrictWindowsAccountVisibility",_("MSGID_WVH_6D3A076"));
			RestrictWAV.EditStyle = FormTableRowStyle.LabelStyle;
			Rows.Add(RestrictWAV);
			CheckBoxRow ListSystemDSNs = new CheckBoxRow("ListSystemDSNs", _("MSGID_WVH_4886D8C"));
			ListSystemDSNs.EditStyle = FormTableRowStyle.LabelStyle;
			Rows.Add(ListSystemDSNs);
			CheckBoxRow NoExecutableCgiUpload = new CheckBoxRow("NoExecutableCgiUpload", _("MSGID_WVH_32942D81"));
			NoExecutableCgiUpload.EditStyle = FormTableRowStyle.LabelStyle;
			Rows.Add(NoExecutableCgiUpload);
						
			FormStatus = 0;

			// Buttons are hidden only when Mode is View; in any other mode the HasButtons value
			// already set stays as it is.
			if (Mode == FormTableMode.View)
				HasButtons = false;
		}
		#endregion

		public void SetErrorMessage(string mssg)
		{
			FormStatus = -1;
			HasButtons=false;
			Rows = new FormTableRowCollection();
			TextBoxRow sRow = new TextBoxRow("StatusBar", _("MSGID_WVH_571B967"));
			sRow.EditStyle = FormTableRowStyle.LabelStyle;
			Rows.Add(sRow);
			
			SortedList StatusData = new SortedList();
			StatusData.Add("StatusBar", mssg);
			SetFormProperties(StatusData);
		}
		
		public void LoadForm(FrontPageSCIConfig Data)
		{
			try
			{
				SortedList FormData = new SortedList();
				FormData.Add("NoIndexServer", Data.NoIndexServer);
				FormData.Add("RestrictWindowsAccountVisibility", Data.RestrictWindowsAccountVisibility);
				FormData.Add("ListSystemDSNs", Data.ListSystemDSNs);
				FormData.Add("NoExecutableCgiUpload", Data.NoExecutableCgiUpload);
				// Unlike the edit form's LoadForm, success here does not reset FormStatus or
				// HasButtons, so whatever the page set remains.
				SetFormProperties(FormData);
			}
			catch (Exception ex)
			{
				// Marks the failure, then rethrows so the page can show the message.
				FormStatus = -1;
				HasButtons=false;
				throw ex;
			}
		}
	}
}
