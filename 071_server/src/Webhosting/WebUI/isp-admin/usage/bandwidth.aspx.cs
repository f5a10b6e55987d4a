/*
 * Page where the ISP administrator picks a date range and sees bandwidth totals for one reseller
 * or, when roleid is ALL, for all of them. RenderForm rebuilds the date form on every request and
 * adds the read-only usage panel only on postback. Page_Load fills both dates with today on the
 * first request. OnClick parses the dates, asks the provisioning engine for the bandwidth data and
 * loads it into the usage panel.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using LanmeFen;
using Minonex.WVH;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.DataBase;

namespace Minonex.CP.ispadmin.usage
{
	/// <summary>
	/// Summary description for bandwidth.
	/// </summary>
	public class bandwidth : ServicePage
	{
		protected BandwidthMonitoringToolbar toolbar;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				LocalLog.Log(_("MSGID_WVH_89574A3"));	// SET string

				// m_bandwidth is assigned only in RenderForm, so it has to exist before LoadData;
				// EnsureChildControls is called ahead of that call.
				this.EnsureChildControls();
				if(Request.QueryString["roleid"] != null)
					resellerID	= Request.QueryString["roleid"];

				String date = DateTime.Today.ToShortDateString();

				m_bandwidth.LoadData(resellerID, date, date);
			}
		}
		/// <summary>
		/// Starts empty and is replaced by the roleid query value in Page_Load, RenderForm and
		/// OnClick.
		/// </summary>
		private string			resellerID = "";
		private BandwidthForm	m_bandwidth;
		private BandwidthUsage	m_usage;

		public override void RenderForm()
		{
			Html		html	= new Html();

			toolbar	= new BandwidthMonitoringToolbar(IEToolbar.Position.Left);
			SetDiveInToolbar(toolbar);

			m_bandwidth	= new BandwidthForm();
			m_bandwidth.Mode	= FormTableMode.Edit;

			
			if(Request.QueryString["roleid"] != null)
				resellerID	= Request.QueryString["roleid"];

			// ALL selects the all-resellers help topic and title; any other value is formatted
			// into the title.
			if(resellerID.CompareTo("ALL") == 0)
			{
				HelpId	= "wvh_collecting_bandwidth_information_for_all_resellers";// string
				m_bandwidth.Title	= _("MSGID_WVH_65391E8");		// SET string
			}
			else
			{
				HelpId	= "wvh_collecting_bandwidth_information_for_a_resellers";// string
				m_bandwidth.Title	= String.Format(_("MSGID_WVH_1C718BA9"), resellerID);// SET string
			}

			m_bandwidth.Command += new CommandEventHandler(OnClick);

			html	+= m_bandwidth;
			html	+= HtmlUtil.Br();

			// m_usage exists only on postback; OnClick, raised by the submit button, relies on it.
			if(IsPostBack)
			{
				m_usage	= new BandwidthUsage();
				m_usage.Mode		= FormTableMode.View;
				m_usage.HasButtons	= false;
				m_usage.Title		= _("MSGID_WVH_3B1DFDE9");		// SET string
				html	+= m_usage;
			}

			SetHtml(html);
		}

		private void OnClick(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case ("submit"):

					try{

						if(Request.QueryString["roleid"] != null)
							resellerID	= Request.QueryString["roleid"];

						DateTime fromDate;
						fromDate	= DateTime.Parse(m_bandwidth.GetFromDate());

						DateTime toDate;
						toDate	= DateTime.Parse(m_bandwidth.GetToDate());
					
						// A start date later than the end date shows a validation error and leaves
						// the usage panel unloaded.
						if(fromDate > toDate)
						{//Validator Error
							SetErrorMessage(_("MSGID_WVH_258D93C8"));	//SET string
							break;
						}

						// ALL passes a null key with Organization aggregation; otherwise the
						// roleid becomes an OUKey and the data is aggregated per reseller.
						if(resellerID.CompareTo("ALL") == 0)
						{
							EDictionary dict;
							dict	= ((IProvEngine)ProvEngine).GetOUBandwidthData(
																				  null,
																				  BandwidthAggregationType.Organization,
																				  fromDate,
																				  toDate);
							m_usage.Visible	= true;
							m_usage.LoadData(dict);
						}
						else
						{
							EDictionary dict;
							OUKey	resellerKey	= new OUKey(resellerID);
							dict	= ((IProvEngine)ProvEngine).GetOUBandwidthData(
																				  resellerKey,
																				  BandwidthAggregationType.Reseller,
																				  fromDate,
																				  toDate);
							m_usage.Visible	= true;
							m_usage.LoadData(dict);
						}
					}
					catch(FormatException)
					{
						// Dates that DateTime.Parse cannot read also hide the usage panel; any
						// other exception only shows an error.
						String s	= _("MSGID_WVH_23E37F48");	// SET string

						m_usage.Visible	= false;
						SetErrorMessage(s);

					}catch(Exception){
						SetErrorMessage(_("MSGID_WVH_4ED79F7"));	// SET string
					}	//catch 
					break;
			}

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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
