/*
 * Edit form with four checkboxes for the ISP-level FrontPage switches. OnInit builds the rows, and
 * LoadForm fills them from a FrontPageSCIConfig. SetErrorMessage swaps them for one read-only
 * status row. FormStatus is 0 in the normal state and -1 after an error.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;


namespace Minonex.Services.FrontPage
{
	public class FrontPageISPConfigureForm :  LanmeFen.UI.FormTable.FormTable
	{
		private int     FormStatus = 0;

		public FrontPageISPConfigureForm()
		{
			FormStatus = 0;
		}		
		
		#region Web Form Designer generated code
		/// <summary>
		/// The row ids are the keys LoadForm fills and the page reads back on save, so renaming one
		/// means changing all three places.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{			
			// Add the SubjectTitle at the top
			Rows.Add(new SubtitleRow(_("MSGID_WVH_D4930A6")));
			CheckBoxRow NoIndexRow = new  CheckBoxRow("NoIndexServer",_("MSGID_WVH_2A53F02A")); 
			Rows.Add(NoIndexRow);
			CheckBoxRow RestrictWAV = new CheckBoxRow("RestrictWindowsAccountVisibility",_("MSGID_WVH_6D3A076"));
			Rows.Add(RestrictWAV);
			CheckBoxRow ListSystemDSNs = new CheckBoxRow("ListSystemDSNs", _("MSGID_WVH_4886D8C"));
			Rows.Add(ListSystemDSNs);
			CheckBoxRow NoExecutableCgiUpload = new CheckBoxRow("NoExecutableCgiUpload", _("MSGID_WVH_32942D81"));
			Rows.Add(NoExecutableCgiUpload);
						
			FormStatus = 0;
			HasButtons = true;	
		}
		#endregion

		public void SetErrorMessage(string mssg)
		{
			FormStatus = -1;
			HasButtons=false;
			// Replacing Rows drops every checkbox, so after this call the form shows only the
			// message and has no buttons.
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
				FormStatus = 0;
				HasButtons = true;
				SetFormProperties(FormData);
			}
			catch (Exception ex)
			{
				// The form is marked as failed before the exception is rethrown for the calling
				// page to display.
				FormStatus = -1;
				HasButtons=false;				
				throw ex;
			}
		}
	}
}
