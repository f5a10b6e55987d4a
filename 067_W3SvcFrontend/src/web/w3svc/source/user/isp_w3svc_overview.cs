/*
 * Shows the web service overview as a read-only form with no buttons. RenderForm creates the form,
 * installs the per-site toolbar from the SelectedSite session value and routes the form's commands
 * to Form_Action_Handler. Page_Load runs on the first request only. It calls EnsureChildControls
 * before touching the form field, which stays null until RenderForm assigns it. It then sets the
 * config's sampling interval from a backend call and loads the config into the form.
 */
namespace Minonex.Services.w3svc
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.Resources;

	using LanmeFen.UI;
	using LanmeFen.WVH;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH.ServiceFrontendPlugin;
	using LanmeFen;
	using Minonex.WVH;

	public class W3SvcISPOverview: W3SvcISPAdminPage		
	{
		Minonex.Services.w3svc.W3SvcISPOverviewForm mW3SvcOverview;
		LanmeFen.WVH.EDictionary md = null;

		public W3SvcISPOverview()
		{
			mW3SvcOverview = null;
		}

		private void Page_Load(object sender, EventArgs e)
		{
			if (Page.IsPostBack == false)
			{
			    EnsureChildControls();
			    try
			    {
			        W3SvcSCIConfig SCIConfig = SCIBackend.Config;
			        // The backend result is turned into text and parsed as an integer. A null
			        // result or non-numeric text throws, and the catch below reports it.
			        SCIConfig.ServerSamplingInterval = Convert.ToInt32(SCIBackend.Invoke("GetBWTimeInterval", null).ToString());
			        mW3SvcOverview.LoadForm(SCIConfig); 
			    }
			    catch (Exception exception)
			    {
			        // Any failure in fetching, parsing or loading shows the exception message on
			        // the form instead of the data.
			        mW3SvcOverview.SetErrorMessage(exception.Message);
			    }
			}
		}


		private void Form_Action_Handler(Object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					 // Cancel leaves for the shortcuts page. "save" does nothing here, and "edit"
					 // goes to the configuration page.
					 Response.Redirect("../../svc-comp-inst/shortcuts.aspx");
					break;
				case "save":
				break;

				case "edit":
					Response.Redirect("configureW3SVC.aspx");
					break;

				default:
					break;
			}
		}

		public override void RenderForm()
		{
			// The session value is cast to string, so the toolbar receives null when SelectedSite
			// is not in the session.
			SetDiveInToolbar(new W3SvcISPSingularToolbar((string)this.Session["SelectedSite"]));
			Html Data = new Html();
			
			mW3SvcOverview = new W3SvcISPOverviewForm();
			
			mW3SvcOverview.HasButtons = false;
			mW3SvcOverview.Title = @_("MSGID_WVH_297913C"); 
			mW3SvcOverview.Mode = FormTableMode.Show;
			HelpId = "wvh_overview_iis_bandwidth_sampling_interval";
			
			mW3SvcOverview.Command += new CommandEventHandler(this.Form_Action_Handler);
			
			Data += mW3SvcOverview;
			SetHtml(Data);

		}

        	#region Web Form Designer generated code
        	protected override void OnInit(EventArgs e)
        	{
			// InitializeComponent sets the control ID and hooks Page_Load before base
			// initialization continues.
			InitializeComponent();
			base.OnInit(e);
        	}

        	/// <summary>
        	///		Required method for Designer support - do not modify
        	///		the contents of this method with the code editor.
        	/// </summary>
        	private void InitializeComponent()
        	{    
            		ID="W3SVCOverview";
            		this.Load += new System.EventHandler(this.Page_Load);
		}
	        #endregion
	}
}
