/*
 * Builds the page for collecting bandwidth data for one organization, or for all of them when the
 * "name" query value is "ALL". On first load the date form is filled with today's date for both
 * ends of the range. On postback a usage form is added below it. The submit command parses both
 * dates and asks the provisioning engine for day-aggregated bandwidth. The results go into the
 * usage form, which sums them into a total.
 */
namespace Minonex.CP.ispadmin.usage
{
	using System;
	using System.Collections;
	using System.Net.Sockets;
	using System.Web;
	using System.Web.Security;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	
	using LanmeFen;
	using LanmeFen.DataBase;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;	
	using LanmeFen.Session;
	using LanmeFen.UI.Fliplist;
	
	using Minonex.CP;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using LanmeFen.WVH;
	using Minonex.Services.WebHosting;

	public class sitebandwidth : ServicePage
	{
		
		/// <summary>
		/// Filled from the "name" query value; it stays empty when that value is absent.
		/// </summary>
		private string siteName="";
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				LocalLog.Log(_("MSGID_WVH_89574A3"));
				EnsureChildControls(); // does it automatically on EL Framwork page but for legacy pages this control should be called explicitly
				
				if( Request.QueryString["name"] != null)
				{
					siteName=Request.QueryString["name"];
				}

				#region dates default data

				DateTime serverDate = DateTime.Today;

				string fromDateString =  serverDate.ToShortDateString();
				string toDateString  = serverDate.ToShortDateString();

				#endregion

				// m_bandwidth is assigned only in RenderForm, so that method must have run before
				// this line.
				m_bandwidth.LoadData(siteName,fromDateString,toDateString);
				
			}			
		}
		
		private SiteBandwidthForm m_bandwidth;
		private SiteBandwidthUsage m_usage;

		protected BandwidthMonitoringToolbar toolbar;

		public override void RenderForm()
		{
			Html frm = new Html();
					
			this.toolbar = new BandwidthMonitoringToolbar(IEToolbar.Position.MIDDLE);
			this.SetDiveInToolbar(toolbar);
			m_bandwidth = new SiteBandwidthForm();
			m_bandwidth.Mode = FormTableMode.VIEW;
			if( Request.QueryString["name"] != null)
			{
				siteName=Request.QueryString["name"];
			}
			
			
			// The exact, case-sensitive value "ALL" selects the all-organizations help topic and
			// title; any other name, including an empty one, gets a title naming that site.
			if(siteName.CompareTo("ALL")==0)
			{
				HelpId = "wvh_collecting_bandwidth_information_for_all_organizations";
				m_bandwidth.Title = _("MSGID_WVH_1735D688");
			}
			else
			{
				HelpId = "wvh_collecting_bandwidth_information_for_an_organization";
				m_bandwidth.Title = string.Format(_("Bandwidth Data Collection Settings For \"{0}\""),siteName);
				
			}
				
			m_bandwidth.Command += new CommandEventHandler(this.OnClick);
									
			frm += m_bandwidth;
			frm += HtmlUtil.Br();
			
						
			// The usage form is added only on postback, so a first visit shows only the date form.
			if(Page.IsPostBack)
			{
				m_usage = new SiteBandwidthUsage();
				m_usage.Mode = FormTableMode.SHOW;
				m_usage.HasButtons = false;
				m_usage.Title = _("MSGID_WVH_3B1DFDE9");

				frm += m_usage;
			}
			
			SetHtml(frm);
		}

		private void OnClick(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "submit":
					try
					{
						if( Request.QueryString["name"] != null)
							siteName=Request.QueryString["name"];
						
						// DateTime.Parse uses the current culture, so the accepted format follows
						// the server's settings; a bad value throws FormatException and lands in
						// the first catch below.
						DateTime fromDate = DateTime.Parse(m_bandwidth.GetFromDate());
						
						DateTime toDate = DateTime.Parse(m_bandwidth.GetToDate());
						// Equal dates pass this check, so a single-day range such as today to
						// today is allowed.
						if(fromDate > toDate)
						{
							 SetErrorMessage("Please Enter the valid dates, From Date is greater than To Date.");
							 return;
						}
						 
						if(siteName.CompareTo("ALL")==0)
						{
							// A null key asks the engine for bandwidth across all organizations
							// rather than one.
							EDictionary bandwidthData = ProvEngine.GetOUBandwidthData(null,BandwidthAggregationType.DAY,fromDate,toDate);
							m_usage.Visible = true;
							m_usage.LoadData(bandwidthData);
						}
						else
						{
							// GetSite wraps any lookup failure in InternalErrorException, which
							// the general catch below turns into an error message.
							SiteInfo siteinfo  = GetSite(siteName);
							OUKey  ouKey	  = new OUKey(siteinfo.Site.Name);
							EDictionary bandwidthData = ProvEngine.GetOUBandwidthData(ouKey,BandwidthAggregationType.DAY,fromDate,toDate);
							m_usage.Visible = true;
							m_usage.LoadData(bandwidthData);
						}
						
					}
					catch(FormatException)
					{
						string message =	_("MSGID_WVH_23E37F48");
						// The usage form is hidden so it shows no figures for a range that could
						// not be read.
						m_usage.Visible = false;
						SetErrorMessage(message);
						
						
					}
					catch(Exception)
					{
						SetErrorMessage(_("MSGID_WVH_4ED79F7"));
					}
					break;
			}
		}

		/// <summary>
		/// Fetches site details by name from the current provisioning engine; any failure is
		/// rethrown as InternalErrorException with a localized message and the original exception
		/// as its cause.
		/// </summary>
		private SiteInfo GetSite(string siteName)
		{
			SiteInfo siteinfo;
			try
			{
				siteinfo = new SiteInfo();
				siteinfo = ConnectionManager.CurrentProvEngine().GetSiteInfo( new OUKey(siteName));
			}
			catch(Exception ex)
			{
				throw new InternalErrorException(_("MSGID_WVH_2ED8A40B"), ex);
			}
			
			return siteinfo;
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

	public class SiteBandwidthForm : FormTable
	{

		protected ResellerDataList Resellers;
		
		/// <summary>
		/// Walks the loaded reseller list and compares each OUID's ID, converted to string, with
		/// the given text; the first match is returned, null when none matches.
		/// </summary>
		public ResellerData GetResellerData(string resellerID)
		{
			foreach(ResellerData resellerData in Resellers.resellers)
			{
				if(Convert.ToString(resellerData.OUID.ID).CompareTo(resellerID)==0)
					return resellerData;
			}
			
			return null;
		}

		protected override void OnInit(EventArgs e)
		{
			SubtitleRow subtitle = new SubtitleRow("Click on Collect to get most recently collected Bandwidth Data");
			Rows.Add(subtitle);

			TextBoxRow fromDateData = new TextBoxRow("fromDate",  _("MSGID_WVH_363A4B57"));
			fromDateData.ExtraRightColumnText = " mm/dd/yyyy";
			Rows.Add(fromDateData);

			TextBoxRow toDateData = new TextBoxRow("toDate",  _("MSGID_WVH_23BEB5BF"));
			toDateData.ExtraRightColumnText = " mm/dd/yyyy";
			Rows.Add(toDateData);

			AddButton("submit",  _("MSGID_WVH_649CA83"), true);

			try
			{
				// Passing null fetches the reseller list without a filter. On failure Resellers is
				// left unset and the error text is put in the session under "errorMessage" instead
				// of being thrown.
				Resellers = ConnectionManager.CurrentProvEngine().GetResellerDataList(null);
			}
			catch(Exception ex)
			{						 
				string MSGBUNDLE = _("MSGID_WVH_22C594C7") + ex.Message;
				LanmeFen.UI.ErrorHandler handler = new LanmeFen.UI.ErrorHandler(Severity.HIGH, MSGBUNDLE, ex);
				Context.Session["errorMessage"] = handler.getMessage();
			}
		}	

		/// <summary>
		/// Values are keyed by row names, so "fromDate" and "toDate" fill the matching text boxes.
		/// </summary>
		public void LoadData(string siteName,string fromDate,string toDate) 
		{
			System.Collections.Hashtable data = new System.Collections.Hashtable();

			data.Add("siteName", siteName);
			data.Add("fromDate", fromDate);
			data.Add("toDate", toDate);

			SetFormProperties(data);
		}

		public string GetFromDate()
		{
			// GetFormProperties must return a Hashtable here, or the cast throws.
			Hashtable editedProperties = (Hashtable) GetFormProperties();
			return ((string)editedProperties["fromDate"]);
		}
		
		public string GetToDate()
		{
			Hashtable editedProperties = (Hashtable) GetFormProperties();
			
			return ((string)editedProperties["toDate"]);
		}
		
		public string GetReseller()
		{
			System.Collections.IDictionary editedProperties = GetFormProperties();

			return (editedProperties["Reseller"].ToString());
		}
	}
	
	public class SiteBandwidthUsage : FormTable
	{
	
		protected override void OnInit(EventArgs e)
		{
			TextBoxRow httpinRow = new TextBoxRow("httpin", _("MSGID_WVH_590EC6D"));
			httpinRow.ExtraRightColumnText = " Gb";
			Rows.Add(httpinRow);
			
			TextBoxRow httpoutRow = new TextBoxRow("httpout", _("MSGID_WVH_18EB8F44"));
			httpoutRow.ExtraRightColumnText = " Gb";
			Rows.Add(httpoutRow);
			
			TextBoxRow ftpinRow = new TextBoxRow("ftpin", _("MSGID_WVH_27B73FA0"));
			ftpinRow.ExtraRightColumnText = " Gb";
			Rows.Add(ftpinRow);
			
			TextBoxRow ftpoutRow = new TextBoxRow("ftpout", _("MSGID_WVH_1D59E918"));
			ftpoutRow.ExtraRightColumnText = " Gb";
			Rows.Add(ftpoutRow);

			TextBoxRow totalusageRow = new TextBoxRow("totalusage", _("MSGID_WVH_5414BA3"));
			totalusageRow.ExtraRightColumnText = " Gb";
			Rows.Add(totalusageRow);
		}

		/// <summary>
		/// Fills the usage rows from engine data keyed by counter name. For empty or null data
		/// every field is 0. Otherwise each value is copied as text with 15 decimals, and
		/// totalusage gathers the sum of all values. The two time-interval entries are then
		/// subtracted, so only the traffic counters remain. For example, httpin 1, httpout 2, ftpin
		/// 3, ftpout 4, timeintervalw3svc 10 and timeintervalmsftpsvc 20 first sum to 40, then 40 −
		/// 30 gives a total of 10.
		/// </summary>
		public void LoadData(EDictionary bandwidthData) 
		{
			
			System.Collections.Hashtable data = new System.Collections.Hashtable();
			double tempBandwidth =0;
			
			if(bandwidthData == null || bandwidthData.Keys.Length == 0)
			{
				data["timeintervalw3svc"] = 0;
				data["timeintervalmsftpsvc"] = 0;
				data["httpin"] = 0;
				data["httpout"] = 0;
				data["ftpin"] = 0;
				data["ftpout"] = 0;
				data["totalusage"] = 0;
			}
			else
			{
				foreach(string key in bandwidthData.Keys)
				{					
					tempBandwidth = Convert.ToDouble((bandwidthData[key]).ToString());
					data[key] = tempBandwidth.ToString("F15");
					
					// On the first key totalusage is still absent, so it starts at that key's
					// value; each later key adds its value.
					if(data["totalusage"]!= null)
					{
						data["totalusage"]=Convert.ToDouble(data["totalusage"].ToString())+Convert.ToDouble((bandwidthData[key]).ToString());
					}
					else
					{
						tempBandwidth = Convert.ToDouble((bandwidthData[key]).ToString());
						data["totalusage"] = tempBandwidth.ToString("F15");
					}
				}
				
				// This step reads both time-interval keys directly, so non-empty data has to
				// contain both.
				data["totalusage"] = Convert.ToDouble(data["totalusage"].ToString())-(Convert.ToDouble((bandwidthData["timeintervalw3svc"]).ToString())+Convert.ToDouble((bandwidthData["timeintervalmsftpsvc"]).ToString()));
				tempBandwidth = Convert.ToDouble(data["totalusage"].ToString());
				data["totalusage"] = tempBandwidth.ToString("F15");	

			}
			SetFormProperties(data);

		}

	}
}
