/*
 * Lets the ISP admin view and change the interval, in hours, at which server bandwidth is sampled.
 * The page builds a one-field form and, on its first request, fills it from the "value" query
 * parameter. On submit it sends a positive interval to the server through the provisioning engine.
 * It then redirects to itself in overview mode with the new value in the query string, so the
 * redirected request shows what was just saved. The form class owns the "timeInterval" field key,
 * which both LoadData and GetTimeInterval use.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections;
using Minonex.CP;
using Minonex.CP.ispadmin;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen;
using Minonex.WVH;
using Minonex.WVH.Interfaces.BasicServices.file;

using Minonex.Services.msftpsvc;

namespace Minonex.Services.msftpsvc
{
    public class bwidthConfigure : ServicePage
    {
        private BWidthConfigureForm m_bandwidth;
        /// <summary>
        /// Default shown when the query string carries no "value", for example on the first visit
        /// to the page.
        /// </summary>
        private int BWtimeInterval = 3;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if ( !Page.IsPostBack) {
                LocalLog.Log(_("MSGID_WVH_2250B33F"));
                // m_bandwidth is assigned only in RenderForm, so child controls are built before
                // LoadData touches it.
                EnsureChildControls();
                if (Request.QueryString["value"] != null) 
                {
                    // The value must be an integer string. Int32.Parse throws otherwise, and
                    // nothing in Page_Load catches that.
                    BWtimeInterval = Int32.Parse(Request.QueryString["value"]);
                }
                m_bandwidth.LoadData(BWtimeInterval);
            }
        }

        public override void RenderForm()
        {
            Html html = new Html();

            m_bandwidth = new BWidthConfigureForm();
            HelpId = "wvh_FTP_bandwidth_collection";

            // The post-save redirect sets mode=overview, which turns the form read-only and hides
            // its buttons. Any other mode, or none at all, gives an editable form.
            if (Request.QueryString["mode"] == "overview" )
            {
                m_bandwidth.Mode = FormTableMode.FORM_VIEW;
                m_bandwidth.HasButtons = false;
            }
            else {
                m_bandwidth.Mode = FormTableMode.FORM_EDIT;
            }

            m_bandwidth.Title = _("MSGID_WVH_5EEFCB3");
            m_bandwidth.Command += new System.Web.UI.WebControls.CommandEventHandler(this.OnClick);
            html += m_bandwidth;
            html += HtmlUtil.Br();


            SetHtml( html );
        }


        private void OnClick(object sender, System.Web.UI.WebControls.CommandEventArgs e) 
        {
            switch (e.CommandName)
            {
                case "submit":
                    try
                    {
                        if ( Page.IsValid )
                        {
                            int timeInterval = m_bandwidth.GetTimeInterval();

                            // Zero and negative intervals are rejected with the same message as
                            // non-numeric input. For example, 0 or -2 never reach the server.
                            if (timeInterval > 0 )
                            {
                                object[] args = {timeInterval};
    							// The key names the FTP component by its common name and version
    							// together with this page's service name and version, which tells
    							// the server which component should handle UpdateBWTimeInterval.
    							ServiceComponentKey key = new ServiceComponentKey(msftpsvc.CommonDefinitions.ComponentName, msftpsvc.CommonDefinitions.ComponentVersion, ServiceInfo.Name, ServiceInfo.Service.Version);
                                ProvEngine.InvokeSvcMethodOnServer(null, key, "UpdateBWTimeInterval", args);
                                  
                                BWtimeInterval = timeInterval;

                                // For example, an interval of 6 redirects to
                                // bwidthConfigure.aspx?mode=overview&value=6, and that request's
                                // Page_Load loads 6 into a view-only form.
                                Response.Redirect("bwidthConfigure.aspx?mode=overview&value="+BWtimeInterval);
                            }
                            else
                            {
                                SetErrorMessage(  _("MSGID_WVH_296B1B85"));
                            }
                        }   
                    }
                    catch ( System.FormatException )
                    {
                        // A FormatException here comes from GetTimeInterval when the field text is
                        // not an integer.
                        SetErrorMessage(  _("MSGID_WVH_296B1B85"));
                    }
					catch( SDPException )
					{
						// SDPException is caught separately so a failed remote call gets a message
						// that points at the remote service instead of the generic one.
						SetErrorMessage ( _("Unable to set the Time Interval." +
							"Please verify that \"Minonex Remote Service\" is running at all the servers. "));
					}
                    catch( Exception )
                    {
                        SetErrorMessage(  _("MSGID_WVH_47CC951"));
                    }
           
                    break;
            }
        }
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that Page_Load is attached to Load before
		/// the page lifecycle goes on.
		/// </summary>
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
            Load += new System.EventHandler(this.Page_Load);
		}
	}


	public class BWidthConfigureForm : FormTable
	{
		

        protected override void OnInit(System.EventArgs e)
        {
			SubtitleRow serverRow = new SubtitleRow( _("MSGID_WVH_25E95003") );
			// The row key "timeInterval" must match the key used in LoadData and GetTimeInterval,
			// or the value will not round-trip.
			NumericRow serverSamplingInterval = 
				new NumericRow( "timeInterval", _("MSGID_WVH_382C8D47") );
			serverSamplingInterval.ExtraRightColumnText = " Hrs";

			Rows.Add( serverRow );
			Rows.Add( serverSamplingInterval );
			AddButton("submit", _("MSGID_WVH_22D569E5"),true);
                    
        }

		
		public  void LoadData(int timeInterval)
		{
			Hashtable htLoadForm = new Hashtable();
			htLoadForm.Add("timeInterval",timeInterval); 

            // SetFormProperties fills rows by key, so only the sampling interval row receives a
            // value.
            SetFormProperties((System.Collections.IDictionary) htLoadForm);
		}

		
		public int GetTimeInterval( )
		{
            Hashtable htArgs = (Hashtable)GetFormProperties();
			
			// The value is converted through its string form. Non-numeric text raises a
			// FormatException, which OnClick reports as invalid input.
			return Convert.ToInt32(htArgs["timeInterval"].ToString());
		}

	}

}
