/*
 * Bandwidth form with rows for HTTP and FTP traffic in and out plus a total, and two time-interval
 * rows that are added only on postback. LoadData turns a dictionary of raw figures into display
 * strings and derives the total as the sum of all values minus the two intervals.
 */
using System;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;

namespace Minonex.CP.orgadmin.usage
{
	public class BandwidthUsage : FormTable 
	{
		protected override void OnInit(EventArgs e)
		{
			// On the first request only the five Gb rows exist; the interval rows, styled as
			// alerts, appear once the page posts back.
			if (this.Page.IsPostBack)
			{
                TextBoxRow timeintervalw3svc = new TextBoxRow("timeintervalw3svc", _("MSGID_WVH_2D07E92C"));
                timeintervalw3svc.ExtraRightColumnText = " Hr";
				timeintervalw3svc.OverviewStyle = FormTableRowStyle.Alert;
		        this.Rows.Add(timeintervalw3svc); 
			
				TextBoxRow timeintervalmsftpsvc = new TextBoxRow("timeintervalmsftpsvc", _("MSGID_WVH_114BF922"));
                timeintervalmsftpsvc.ExtraRightColumnText = " Hr";
				timeintervalmsftpsvc.OverviewStyle = FormTableRowStyle.Alert;
		        this.Rows.Add(timeintervalmsftpsvc); 
			}

			TextBoxRow httpin = new TextBoxRow("httpin", _("MSGID_WVH_590EC6D"));
            httpin.ExtraRightColumnText = " Gb";
			this.Rows.Add(httpin);  
			
			TextBoxRow httpout = new TextBoxRow("httpout", _("MSGID_WVH_18EB8F44"));
            httpout.ExtraRightColumnText = " Gb";
			this.Rows.Add(httpout);  

            TextBoxRow ftpin = new TextBoxRow("ftpin", _("MSGID_WVH_27B73FA0"));
            ftpin.ExtraRightColumnText = " Gb";
			this.Rows.Add(ftpin);  

            TextBoxRow ftpout = new TextBoxRow("ftpout", _("MSGID_WVH_1D59E918"));            
            ftpout.ExtraRightColumnText = " Gb";
			this.Rows.Add(ftpout);  

			TextBoxRow totalusage = new TextBoxRow("totalusage", _("MSGID_WVH_5414BA3"));            
            totalusage.ExtraRightColumnText = " Gb";
			this.Rows.Add(totalusage);  
        }
		/// <summary>
		/// Loads the FormTable with stored values.
		/// </summary>
		public void LoadData(LanmeFen.WVH.EDictionary h)
		{
			System.Collections.Hashtable storedValues = new System.Collections.Hashtable();
			// With no data, all seven keys get the number 0 rather than formatted strings.
			if((h == null) || (h.Keys.Length==0))
			{	
				storedValues["timeintervalw3svc"] = 0;
				storedValues["timeintervalmsftpsvc"] = 0;
				storedValues["httpin"] = 0;
				storedValues["httpout"] = 0;
				storedValues["ftpin"] = 0;
				storedValues["ftpout"] = 0;
				storedValues["totalusage"] = 0;
			}
			else
			{
				foreach( string key in h.Keys )
				{
					double temp = Convert.ToDouble(h[key].ToString());
					// Each value is parsed as a double and stored with fifteen decimal places.
					storedValues[key] = temp.ToString("F15");

					// The first key seeds the running total as a string, and later keys add to it
					// as a double, so every value in h ends up in the sum, intervals included.
					if (storedValues["totalusage"] != null)
						storedValues["totalusage"] =(Convert.ToDouble(storedValues["totalusage"].ToString()) + Convert.ToDouble(h[key].ToString()));
					else
					{
						temp = Convert.ToDouble(h[key].ToString());
						storedValues["totalusage"] = temp.ToString("F15");
					}
				}
				// h must hold both interval keys, because they are read here unconditionally.
				// Example: intervals 24 and 24 with httpin 1.5, httpout 2, ftpin 0.25 and ftpout
				// 0.25 give 52 minus 48, stored as 4.000000000000000.
				storedValues["totalusage"] = Convert.ToDouble(storedValues["totalusage"].ToString()) - (Convert.ToDouble(h["timeintervalw3svc"].ToString()) + Convert.ToDouble(h["timeintervalmsftpsvc"].ToString()));
				double dbl = Convert.ToDouble(storedValues["totalusage"].ToString());
				storedValues["totalusage"] = dbl.ToString("F15");

				// The intervals are put back as their raw values, replacing the fifteen-decimal
				// strings written in the loop.
				storedValues["timeintervalw3svc"] = h["timeintervalw3svc"];
				storedValues["timeintervalmsftpsvc"] = h["timeintervalmsftpsvc"];
			}					
			this.SetFormProperties(storedValues);
		}
	}
}
