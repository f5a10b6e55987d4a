using System.Web.UI;
using System.Web.UI.WebControls;
using System;
using System.Collections;
using Minonex.CP;
using Minonex.WVH.Interfaces.BasicServices.file;
using LanmeFen.UI.FormTable;
using LanmeFen.UI;
using LanmeFen;
using LanmeFen.WVH;


namespace Minonex.Services.msftpsvc
{
	
	public class MsftpSvcISPOverviewForm : FormTable
	{
		public MsftpSvcISPOverviewForm()
		{
		}

		protected override void OnInit(EventArgs e)
		{

			/* building the FTP committed entries form */
			
			this.Rows.Add( new SubtitleRow (_("MSGID_WVH_5EEFCB3")));
			NumericRow row;
			
			row = new NumericRow("ServerSamplingInterval", _("MSGID_WVH_382C8D47"));
			row.EditStyle = FormTableRowStyle.READ_ONLY;
			row.ExtraRightColumnText = " Hrs";
			row.Required = true;
			this.Rows.Add( row );
			if(Mode == FormTableMode.FORM_VIEW)
			{
				this.HasButtons = false;
			}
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

		public  void LoadForm(MsftpSvcSCIConfig Data)
		{
			try
			{
			
				
				SortedList htHash = new SortedList();
				htHash.Add("ServerSamplingInterval", Data.ServerSamplingInterval);
				SetFormProperties( htHash );
			}
			catch ( Exception ex )
			{
				// no perms so don't display the buttons
				this.HasButtons = false;
				throw ex; 
			}
		}
	}

	/// <summary>
	/// Shows sampling interval details and provides a way to modify them.
	/// </summary>
	public class MsftpSvcISPOverview : MsftpSvcISPAdminPage
	{
        
		
		MsftpSvcISPOverviewForm mMsftpSvcOverview;
		public MsftpSvcISPOverview()
		{
			mMsftpSvcOverview=null;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			if ( !Page.IsPostBack)
			{
				EnsureChildControls();
				try
				{
					
					MsftpSvcSCIConfig Data =SCIBackend.Config;
                    Data.ServerSamplingInterval = Convert.ToInt32(SCIBackend.Invoke("GetBWTimeInterval", null).ToString());
            		mMsftpSvcOverview.LoadForm(Data);
				}
				catch ( Exception ex)
				{
					mMsftpSvcOverview.SetErrorMessage(ex.Message);
				}
			}
		}

		/// <summary>
		/// Handles the events from the Form 
		/// </summary>
		private void Form_Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel": 
					Response.Redirect("../../svc-comp-inst/shortcuts.aspx");
					break;
				
				case "edit":
					Response.Redirect("configureMSFTPSVC.aspx");
					break;
			}
		}

		public override void RenderForm()
		{
			
			SetDiveInToolbar(new MsftpSvcISPSingularToolbar((string)Session["SelectedSite"]));
			Html html = new Html();
			mMsftpSvcOverview = new MsftpSvcISPOverviewForm();
			mMsftpSvcOverview.HasButtons = false;
			mMsftpSvcOverview.Title = _("MSGID_WVH_297913C");
			mMsftpSvcOverview.Mode = FormTableMode.FORM_VIEW;
			HelpId = "wvh_overview_ftp_bandwidth_sampling_interval";
			mMsftpSvcOverview.Command += new CommandEventHandler(Form_Action_Handler);
			html += mMsftpSvcOverview;
			SetHtml(html);
		}

		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ID="MsftpSvcOverview";
			Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
