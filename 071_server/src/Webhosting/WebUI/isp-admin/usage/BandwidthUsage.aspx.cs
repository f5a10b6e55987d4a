/*
 * Shows five read-only traffic figures in gigabytes, HTTP and FTP in and out plus a total, and
 * fills them from a usage dictionary through LoadData.
 */
using System;
using Minonex.WVH;
using Minonex.CP;
using LanmeFen;
using Minonex.WVH.Shared.Exception;
using LanmeFen.WVH;
using LanmeFen.UI.FormTable;
using LanmeFen.UI;
using System.Collections;

namespace Minonex.CP.ispadmin.usage
{
	/// <summary>
	/// Summary description for BandwidthUsage.
	/// </summary>
	public class BandwidthUsage : FormTable
	{
		protected override void OnInit(EventArgs e)
		{
			// Gigabytes		
			// httpin
			TextBoxRow usageRow	= new TextBoxRow("httpin", _("MSGID_WVH_590EC6D"));	// SET string
							 usageRow.ExtraRightColumnText	= " Gb";
			Rows.Add(usageRow);

			// httpout
			TextBoxRow httpInRow	= new TextBoxRow("httpout", _("MSGID_WVH_18EB8F44"));	// SET string
							 httpInRow.ExtraRightColumnText	= " Gb";
			Rows.Add(httpInRow);

			// ftpin
			TextBoxRow httpOutRow	= new TextBoxRow("ftpin", _("MSGID_WVH_27B73FA0"));	// SET string
							 httpOutRow.ExtraRightColumnText	= " Gb";
			Rows.Add(httpOutRow);

			// ftpout
			TextBoxRow ftpInRow	= new TextBoxRow("ftpout", _("MSGID_WVH_1D59E918"));	// SET string
							 ftpInRow.ExtraRightColumnText	= " Gb";
			Rows.Add(ftpInRow);

			// Total usage
			TextBoxRow ftpOutRow	= new TextBoxRow("totalusage", _("MSGID_WVH_5414BA3"));	// SET string
							 ftpOutRow.ExtraRightColumnText	= " Gb";
			Rows.Add(ftpOutRow);
		}

		public void LoadData(EDictionary bandwidthUsage)
		{
			IDictionary dict = new Hashtable();

			// A null or key-less dictionary shows every field as 0, including the two
			// time-interval keys.
			if(bandwidthUsage == null || bandwidthUsage.Keys.Length == 0)				
			{
				dict["timeintervalw3svc"   ] = 0;
				dict["timeintervalmsftpsvc"] = 0;
				dict["httpin"			   ] = 0;
				dict["httpout"			   ] = 0;
				dict["ftpin"			   ] = 0;
				dict["ftpout"			   ] = 0;
				dict["totalusage"		   ] = 0;
			}
			else
			{
				// Every value is copied as a 15-decimal string and also added to a running total,
				// so the total at first includes the two time-interval entries. For example,
				// httpin 1, httpout 2, ftpin 0.5, ftpout 0.5 and each interval 10 give 24, and the
				// subtraction after the loop leaves 4.
				foreach(string key in bandwidthUsage.Keys)
				{
					Double convert			= Convert.ToDouble(bandwidthUsage[key].ToString());
					dict[key]				= (convert).ToString("F15");

					// The first key stores the total as a string; later keys parse whatever is
					// there, string or double, through ToString before adding.
					if(dict["totalusage"] != null)
					{
						dict["totalusage"] =  Convert.ToDouble(dict["totalusage"].ToString())+Convert.ToDouble(bandwidthUsage[key].ToString());
					}
					else
					{
						Double first		= Convert.ToDouble(bandwidthUsage[key].ToString());
						dict["totalusage"]	= (first).ToString("F15");
					}
				}
				// Calculating TotalUsage
				dict["totalusage"] = Convert.ToDouble(dict["totalusage"].ToString())-
									(Convert.ToDouble(bandwidthUsage["timeintervalw3svc"].ToString())+
									 Convert.ToDouble(bandwidthUsage["timeintervalmsftpsvc"].ToString()));
					// The subtraction leaves a double, so it is formatted again as a 15-decimal
					// string like the other fields.
					Double config	= Convert.ToDouble(dict["totalusage"].ToString());
					dict["totalusage"]= config.ToString("F15");
			}
			SetFormProperties(dict);
		}


	}
}
