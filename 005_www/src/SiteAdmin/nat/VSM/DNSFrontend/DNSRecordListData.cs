/*
 * Builds the record list's table for one zone. It fetches the zone's records as strings from the
 * backend it was given and turns each into a DNSRecord with StringToDNSRecordArray. It returns a
 * view with Host, Type and Data columns plus the record object itself.
 */
using System;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;

namespace Minonex.Services.DNS  // DO NOT CHANGE OR DELETE.  Required to link into associated aspx.
{
	/// <summary>
	/// Subclass of <see cref="LanmeFen.DataSource"/>.
	/// This subclass is used to set the DataSource of the flip list.
	/// </summary>
	public class DNSRecordListData : DataSource
	{
	    /// <summary>
	    /// Each constructor sets one backend field and leaves the other null.
	    /// </summary>
	    private DNSVSCBackend _dnsvscbackend = null;
	    private DNSSCIBackend _dnsscibackend = null;
	    private string _SelectedZone = null;
	    public  DNSRecordListData(DNSVSCBackend backend, string SelectedZone)
	    {	    
		_dnsvscbackend = backend;
		_SelectedZone = SelectedZone;

	    }
	    public  DNSRecordListData(DNSSCIBackend backend, string SelectedZone)
	    {	    
		_dnsscibackend = backend;
		_SelectedZone = SelectedZone;

	    }

	    protected override System.Data.DataView GetData()
	    {
				
		string [] recordData = null;

		// The VSC backend takes precedence; the SCI backend is used only when no VSC backend was
		// given.
		if (_dnsvscbackend != null)
		{
		    recordData = _dnsvscbackend.GetAllDNSRecords(_SelectedZone);
		}
		else
		{
		    recordData = _dnsscibackend.GetAllDNSRecords(_SelectedZone);
		}

		DNSRecord[] dnsRecords = StringToDNSRecordArray(recordData);
				
		System.Data.DataTable dataTable = 
			new System.Data.DataTable("Fliplist Data Table");
		
		dataTable.Columns.Add(new 
				      System.Data.DataColumn("Host", typeof(string)));
		dataTable.Columns.Add(new 
				      System.Data.DataColumn("Type", typeof(string)));
		dataTable.Columns.Add(new 
				      System.Data.DataColumn("Data", typeof(string)));
		dataTable.Columns.Add(new 
				      System.Data.DataColumn("myDNSRecords", typeof(DNSRecord)));

		foreach (DNSRecord dnsRecord in dnsRecords)
		{
		    System.Data.DataRow dataRow =
			dataTable.NewRow();
		    
		    dataRow["Host"] = dnsRecord.Host;
		    dataRow["Type"] = dnsRecord.Type;
		    dataRow["Data"] = dnsRecord.Data;
		    // Keeps the whole DNSRecord in the row, beside its displayed fields, so the record
		    // itself is available from the row.
		    dataRow["myDNSRecords"] = dnsRecord;
		    dataTable.Rows.Add(dataRow);
		}
				
		return dataTable.DefaultView;
	    }

	    private DNSRecord[] StringToDNSRecordArray(string [] mRecData)
	    {
		DNSRecord[] DNSRec = null;
		DNSRec = new DNSRecord[mRecData.Length];
		for ( int numRecords = 0; numRecords < mRecData.Length; numRecords++)
		{
		    string []sep = null;
		    String tempStr = mRecData[numRecords];
		    // Each entry is read as "host|type|data"; an entry with fewer than three fields throws
		    // IndexOutOfRangeException.
		    sep = tempStr.Split('|');		    
		    DNSRec[numRecords] = new DNSRecord();
		    DNSRec[numRecords].Host = sep[0];
		    DNSRec[numRecords].Type = sep[1];

		    if (sep[1] == "MX")
		    {
			String tmp = sep[2].Trim();
			String[] tmp1 = tmp.Split(' ');
			// Keeps only the first two space-separated parts, e.g. "10 mail.example.com" becomes
			// "[10] mail.example.com"; the edit and remove pages split this back to " 10
			// mail.example.com".
			DNSRec[numRecords].Data = "[" + tmp1[0] + "] "+ tmp1[1] ;
			
		    }
		    else
		    {
			DNSRec[numRecords].Data = sep[2];
		    }
		}

		return DNSRec;
	    }
	}
}
