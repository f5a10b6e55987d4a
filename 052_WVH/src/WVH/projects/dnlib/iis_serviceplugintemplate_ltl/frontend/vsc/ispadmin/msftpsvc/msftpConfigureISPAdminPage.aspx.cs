/*
 * Lets an administrator view and change the FTP service's server sampling interval through a
 * single edit form. RenderForm builds the form and wires its Command event to Form_Action_Handler.
 * Page_Load fills the form on the first request, taking the interval from the backend's
 * GetBWTimeInterval call rather than from the stored config. On save, a positive interval is
 * written to the backend config and then the user goes to the overview page; cancel returns to the
 * shortcuts page. Parse and backend failures are shown as error messages.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using LanmeFen;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.Interfaces.BasicServices.file;

namespace Minonex.Services.msftpsvc
{
	public class MsftpSvcISPConfigure : MsftpSvcISPAdminPage
	{
		/// <summary>
		/// Assigned in RenderForm and null until then, so Page_Load and the command handler rely on
		/// RenderForm having run first.
		/// </summary>
		MsftpSvcISPConfigureForm mMsftpSvcConfig;

		public MsftpSvcISPConfigure()
		{
			mMsftpSvcConfig=null;
		}
       
		private void Page_Load(object sender, System.EventArgs e)
		{			
			if (  !Page.IsPostBack )
			{
				EnsureChildControls();
				try
				{
					MsftpSvcSCIConfig Data = SCIBackend.Config;
					// The live value from the backend replaces the configured one before loading,
					// so the form shows what the server reports.
					Data.ServerSamplingInterval = Convert.ToInt32(SCIBackend.Invoke("GetBWTimeInterval", null).ToString());
					mMsftpSvcConfig.LoadForm(Data);
				}
				catch ( Exception ex)
				{
					mMsftpSvcConfig.SetErrorMessage(ex.Message);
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
				
				case "save":
					if ( Page.IsValid )
					{
						try
						{
							int serverSamplingInterval = 0;
							EDictionary eArgs = new EDictionary(mMsftpSvcConfig.GetFormProperties());
							// A non-numeric entry such as "abc" throws FormatException, handled
							// below; "0" or "-5" parse but fail the positive check.
							serverSamplingInterval = Convert.ToInt32( eArgs["ServerSamplingInterval"] );
							if (serverSamplingInterval > 0 )
							{
								// SaveConfigChanges is called only when the value changed; for
								// example, entering 60 when 60 is stored redirects without saving.
								if(this.SCIBackend.Config.ServerSamplingInterval != serverSamplingInterval)
								{
									this.SCIBackend.Config.ServerSamplingInterval = serverSamplingInterval;
									this.SCIBackend.SaveConfigChanges();
								}
							
								Response.Redirect("overviewMSFTPSVC.aspx");
							}
							else
							{
								SetErrorMessage(_("MSGID_WVH_296B1B85"));
							}
                            
						}catch ( System.FormatException )
						{
							SetErrorMessage(_("MSGID_WVH_296B1B85"));
							mMsftpSvcConfig.SetErrorMessage(_("MSGID_WVH_296B1B85"));
						}
						catch( SDPException )
						{
							// A backend SDPException gets a message pointing to the remote
							// service, set on both the page and the form.
							SetErrorMessage (_("Unable to set the Time Interval." +
												"Please verify that \"Minonex Remote Service\" is running at the server. "));
							mMsftpSvcConfig.SetErrorMessage(_("Unable to set the Time Interval." +
																"Please verify that \"Minonex Remote Service\" is running at the server. "));
						}
						catch( Exception )
						{
							SetErrorMessage(_("MSGID_WVH_47CC951"));
							mMsftpSvcConfig.SetErrorMessage(_("Unable to set the Time Interval." +
								"Please verify that \"Minonex Remote Service\" is running at the server. "));
						}
					}
					break;
			}
		}
	

		public override void RenderForm()
		{
			
			SetDiveInToolbar(new MsftpSvcISPSingularToolbar((string)Session["SelectedSite"]));
			Html html = new Html();
			// A new form is created on each call, replacing any earlier instance held in the
			// field.
			mMsftpSvcConfig = new MsftpSvcISPConfigureForm();
			mMsftpSvcConfig.Title = _("MSGID_WVH_10129548");
			HelpId = "wvh_changing_ftp_bandwidth_sampling_interval_settings";
			mMsftpSvcConfig.Mode = FormTableMode.FORM_EDIT;			
			mMsftpSvcConfig.Command += new CommandEventHandler(this.Form_Action_Handler);
			html += mMsftpSvcConfig;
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
			ID="MsftpSvcConfigure";
			Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
