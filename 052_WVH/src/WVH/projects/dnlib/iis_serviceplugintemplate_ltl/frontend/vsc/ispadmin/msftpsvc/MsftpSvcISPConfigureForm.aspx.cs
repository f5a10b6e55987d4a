using System;
using System.Collections;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.WVH;
using Minonex.CP;
using LanmeFen.WVH;
using Minonex.WVH.Interfaces.BasicServices.file;

namespace Minonex.Services.msftpsvc
{
	
	public class MsftpSvcISPConfigureForm : FormTable
	{
	

		protected override void OnInit(EventArgs e)
		{
			/* building the FTP general committed entries form */
			
			this.Rows.Add( new SubtitleRow (_("MSGID_WVH_5EEFCB3")));
			NumericRow row;

			row = new NumericRow("ServerSamplingInterval", _("MSGID_WVH_382C8D47"));
			row.ExtraRightColumnText = " Hrs";
			row.Required = true;
			this.Rows.Add( row );

			this.HasButtons = true;
		}

		public  void SetErrorMessage(string msg)
		{
			HasButtons = false;
			// setting the rows to empty row collection
			Rows = new FormTableRowCollection();
			// add a new row called status bar and make it read only
			TextBoxRow row =  new TextBoxRow("StatusBar", _("MSGID_WVH_571B967"));
			row.EditStyle = FormTableRowStyle.READ_ONLY;
			Rows.Add(row);
			// add it as a hash table so that it is displayed in the status bar
			SortedList htHash = new SortedList ();
			htHash.Add("StatusBar",msg);
			SetFormProperties( htHash );
		}

		public void LoadForm(MsftpSvcSCIConfig Data )
		{
			try
			{
				SortedList htHash = new SortedList();
				htHash.Add("ServerSamplingInterval", Data.ServerSamplingInterval);
				HasButtons = true;
				SetFormProperties( htHash );
			}
			catch ( Exception ex )
			{
				// no perms so don't display the buttons
				HasButtons = false;
				throw ex;
			}
		}
	}
}
