using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.UI;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using Action = LanmeFen.UI.Fliplist.Action;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;

namespace Minonex.Services.DNS
{
	///----------------------------------------------------------------
	///	The dataSource for the reverse zone fliplist.
	///		this dataSource uses an array of zonenames for display in fliplist
	/// 
	///----------------------------------------------------------------
	public class  DNSRevZoneListData : DataSource
	{
		private string[] m_DNSRevZoneList;
		public string[] Data {
			get { return m_DNSRevZoneList; }
			set { m_DNSRevZoneList = value; }
		}
		public DNSRevZoneListData( string[] DNSZoneList )
		{
			try
			{
				m_DNSRevZoneList = DNSZoneList;
				m_DataSource = m_DNSRevZoneList;
			}
			catch ( Exception exp )
			{
				ErrorHandler eh = new ErrorHandler( Severity.SEVERE, _("MSGID_WVH_14E76127"), exp );	// with no parameter
				HttpContext.Current.Session["errorMessage"] = eh.getMessage();
				m_DNSRevZoneList = new String[0];
				m_DataSource = m_DNSRevZoneList;
			}
		}
		public override void SetActualDataSource()
		{
			m_DNSRevZoneList = new String[((object[])m_DataSource).Length];
			for ( int i = 0; i < ((object[])m_DataSource).Length; i++ )
				m_DNSRevZoneList[i] = (string)((object[])m_DataSource)[i];
			
			m_DataSource = m_DNSRevZoneList;
		}
		public override int ItemCount 
		{
			get
			{
				try
				{
					return m_DNSRevZoneList.Length;
				}
				catch ( Exception )
				{
					return 0;
				}
				
			}
		}
		public override DataView GetPage(int page)
		{
			DataTable list = new DataTable("Fliplist Data Table");
			list.Columns.Add(new DataColumn("uid", typeof(int)));
			list.Columns.Add ( new DataColumn( "Zone", typeof(String) ) );
			list.Columns.Add ( new DataColumn( "select", typeof(String) ) );

			int startitem = Math.Max( 0, page*m_PageSize );
			for ( int i = startitem, count = Math.Min( startitem + m_PageSize, ItemCount );
				  i < count; i++ )
			{
				String Record = m_DNSRevZoneList[i];
				DataRow row = list.NewRow();
				row["uid"] = i;
				String tmpvalName = Record;
				row["Zone"] = tmpvalName;
				row["select"] = row["uid"];
				list.Rows.Add( row );
			}
			DataView dv = list.DefaultView;			
			return dv;
		}
	}

	///----------------------------------------------------------------
	///	The fliplist generation for listing DNS Records of a chosen Zone
	///		This class implements the Fliplist
	/// 
	///----------------------------------------------------------------
	public class DNSRecordList : Fliplist
	{
		/// <summary>
		///  The name of the zone selected. to be init by the attribute setting
		///		Called by the reverse zone also
		/// </summary>
		public String zonename;
		public bool isRevPtr = false;
		
		/// <summary>
		///  the method called on init
		/// </summary>
		protected override void OnInit( EventArgs e )
		{
			base.OnInit( e );
			ID = "dnsrecords";
			Title = String.Format(_("MSGID_DNS_17832346"), zonename);
			this.ShowAlwaysAllItems = true;

			ActionsColumn actionsColumn = new ActionsColumn( "myDNSRecords" );
			if( !isRevPtr )
			{
	 			actionsColumn.Actions.Add( Action.Edit );
			}
			actionsColumn.Actions.Add( Action.Delete );
			
			actionsColumn.Command += new CommandEventHandler( ParentCommandHandler );
			
			AddColumn( actionsColumn );
			AddColumn ( "Host", _("MSGID_DNS_392967EC"), true, false,false );
			if( !isRevPtr )
			{
				AddColumn ( "Type", _("MSGID_172"), true, false,false );
			}
			AddColumn ( "Data", _("MSGID_DNS_2CDC9AB5"), false,false,false );
		} 
		
		
	} 
	///----------------------------------------------------------------
	///	The fliplist for  Reverse DNS List 
	///		This class implements the Fliplist class to implement all the features
	/// 
	///----------------------------------------------------------------
	public class DNSRevZoneList : Fliplist
	{
		protected override void OnInit( EventArgs e )
		{
			ID = "dnszones";
			Title = _("MSGID_DNS_2D68C4B4");
			
			ActionsColumn actionsColumn = new ActionsColumn( "uid" );
			actionsColumn.Actions.Add( new Action("listRecord", _("MSGID_DNS_334D0B97"), "info.gif" ) );
			actionsColumn.Actions.Add( Action.Delete );
			actionsColumn.Command += new CommandEventHandler( ParentCommandHandler );
			AddColumn( actionsColumn );

			HLinkColumn hcol = new HLinkColumn("Zone", _("MSGID_DNS_D8DA46A"));
			hcol.DataNavigateUrlField = "Zone";  
			hcol.DataNavigateUrlFormatString = "revlist.aspx?RevZoneName={0}";  
			AddColumn( hcol , true, true, false );

		}
	}

	///----------------------------------------------------------------
	///	Form for all records galore
	///		This class implements the FormTable on dns_A_Record, etc.. 
	///----------------------------------------------------------------
	public class DNSRecordForm : FormTable
	{
		/// <summary>
		///  the type of record sent, that determines the type of form created.
		///		Can be any of ( "A" | "CNAME" | "MX" | "NS" )
		/// </summary>
		public  String RecordType = "A";
		public  String ZoneName = "";
		public bool allowReverse = false;
		protected override void OnInit( EventArgs e )
		{
			if ( RecordType.Equals("A") )
			{
				TextBoxRow hostRow = new TextBoxRow ( "Host", _("MSGID_1035") );
				hostRow.ExtraRightColumnText = "&nbsp;<B>[." + HttpUtility.HtmlEncode(ZoneName) + "]</B>";
				hostRow.EncodeHtml = false;
				Rows.Add ( hostRow );
				Rows.Add ( new IPRow( "IPAddr", _("MSGID_DNS_324238AB"), FormTableFlags.REQUIRED ) );
				if( allowReverse )
				{
					CheckBoxRow  checkRow = new CheckBoxRow("UpdateReverse", _("MSGID_DNS_3195ED3B"));
					Rows.Add ( checkRow );
				}	

			}
			else if ( RecordType.Equals("CNAME") )
			{
				TextBoxRow hostRow = new TextBoxRow ( "Host", _("MSGID_DNS_3012F650") );
				hostRow.ExtraRightColumnText = "&nbsp;<B>[." + HttpUtility.HtmlEncode(ZoneName) + "]</B>";
				hostRow.EncodeHtml = false;
				Rows.Add ( hostRow );
				Rows.Add ( new FQDNRow ( "Alias", _("MSGID_DNS_12962085"), FormTableFlags.REQUIRED ) );
			}
			else if ( RecordType.Equals("MX") )
			{				
				TextBoxRow hostRow = new TextBoxRow ( "Host", _("MSGID_DNS_F22C47F") );
				hostRow.ExtraRightColumnText = "&nbsp;<B>[." + HttpUtility.HtmlEncode(ZoneName) + "]</B>";
				hostRow.EncodeHtml = false;
				Rows.Add ( hostRow );
				Rows.Add ( new FQDNRow ( "MailDomain", _("MSGID_DNS_12E726EF"), FormTableFlags.REQUIRED ) );
				RangeNumericRow record = new RangeNumericRow("DeliveryPrecedence", _("MSGID_DNS_A1BAE05"), 0, 65535, FormTableFlags.REQUIRED);
				Rows.Add ( record );				
			}
			else if ( RecordType.Equals("NS") )
			{
				TextBoxRow hostRow = new TextBoxRow ( "Host", _("MSGID_DNS_32F1C692") );
				hostRow.ExtraRightColumnText = "&nbsp;<B>[." + HttpUtility.HtmlEncode(ZoneName) + "]</B>";
				hostRow.EncodeHtml = false;
				Rows.Add ( hostRow );
				Rows.Add ( new FQDNRow( "NameServerZone", _("MSGID_DNS_1BC4C903"), FormTableFlags.REQUIRED) );
			}
		}
		/// <summary>
		///  Method to create the form for new creation of DNS record
		///		can be called to create add forms
		/// </summary>
		public void LoadForm()
		{
			SortedList items = new SortedList();
			items["Host"] = "";
			if ( RecordType.Equals("A") )
			{
				items["IPAddr"] = "";
				if( allowReverse )
				{
					items["UpdateReverse"] = true;				
				}
			}
			else if ( RecordType.Equals("CNAME") )
			{
				items["Alias"] = "";
			}
			else if ( RecordType.Equals("MX") )
			{
				items["DeliveryPrecedence"] = 10;
			}
			SetFormProperties ( items );
		}
		/// <summary>
		///  Method to create the form for modification of existing DNS record
		///		can be called to create modify forms
		/// </summary>
		public void LoadForm ( DNS_Type_Record info )
		{
			SortedList items;

			if ( info is DNS_A_Record )
				items = mapFromDNSRecord ( (DNS_A_Record) info );
			else if ( info is DNS_CNAME_Record )
				items = mapFromDNSRecord ( (DNS_CNAME_Record) info );
			else if ( info is DNS_MX_Record )
				items = mapFromDNSRecord ( (DNS_MX_Record) info );
			else if ( info is DNS_NS_Record )
				items = mapFromDNSRecord ( (DNS_NS_Record) info );
			else items = new SortedList();

			SetFormProperties ( items );
		}

		/// <summary>
		///  method to map the record to a sorted list for passsing to FormTable
		/// </summary>
		public SortedList mapFromDNSRecord ( DNS_A_Record info )
		{
			SortedList items = new SortedList();
			items["Host"] = TrimHostName(info.Host, ZoneName);
			items["IPAddr"] = info.IPAddr;
			if( info.UpdateReverse )
				items["UpdateReverse"] = info.UpdateReverse;
			return items;
		}
		/// <summary>
		///  method to map the record to a sorted list for passsing to FormTable
		/// </summary>
		public SortedList mapFromDNSRecord ( DNS_CNAME_Record info )
		{
			SortedList items = new SortedList();
			items["Host"] = TrimHostName(info.Host, ZoneName);
			items["Alias"] = info.Alias;
			return items;
		}
		/// <summary>
		///  method to map the record to a sorted list for passsing to FormTable
		/// </summary>
		public SortedList mapFromDNSRecord ( DNS_MX_Record info )
		{
			SortedList items = new SortedList();
			items["Host"] = TrimHostName(info.Host, ZoneName);
			items["MailDomain"] = info.MailDomain;
			items["DeliveryPrecedence"] = info.DeliveryPrecedence;
			return items;
		}
		/// <summary>
		///  method to map the record to a sorted list for passsing to FormTable
		/// </summary>
		public SortedList mapFromDNSRecord ( DNS_NS_Record info )
		{
			SortedList items = new SortedList();
			items["Host"] = TrimHostName(info.Host, ZoneName);
			items["NameServerZone"] = info.NameServerZone;
			return items;
		}
		/// <summary>
		///  method to map the form data obtained from a form post to a Record
		///		This reads the form and gets the values from the form posting back and fills in a
		///		typed record before returning it.
		/// </summary>
		public DNS_Type_Record mapToDNSRecord()
		{
			// get the collection from the form, then map the relevant properties to the record
			IDictionary items = GetFormProperties();
			return mapToDNSRecord( items );
		}
		/// <summary>
		///  method to map the request data  to a Record
		///		used mainly by soapapi
		/// </summary>
		public DNS_Type_Record mapToDNSRecord( IDictionary prop )
		{
			if ( RecordType.Equals("A") )
			{
				DNS_A_Record record = new DNS_A_Record ();
				record.Host = (string) prop["Host"];
				record.IPAddr = (string ) prop["IPAddr"];
				if( prop.Contains("UpdateReverse") )
				{
					record.UpdateReverse = (bool) prop["UpdateReverse"];
				}
				return record;
			}
			else if ( RecordType.Equals("CNAME") )
			{
				DNS_CNAME_Record record = new DNS_CNAME_Record ();
				record.Host = (string) prop["Host"];
				record.Alias = (string ) prop["Alias"];
				return record;
			}
			else if ( RecordType.Equals("MX") )
			{				
				DNS_MX_Record record = new DNS_MX_Record ();
				record.Host = (string) prop["Host"];
				record.MailDomain = (string ) prop["MailDomain"];
				record.DeliveryPrecedence = Convert.ToInt32(prop["DeliveryPrecedence"]) ;
				return record;
			}
			else if ( RecordType.Equals("NS") )
			{
				DNS_NS_Record record = new DNS_NS_Record ();
				record.Host = (string) prop["Host"];
				record.NameServerZone = (string ) prop["NameServerZone"];
				return record;
			}
			return new DNS_Type_Record();
		}
        /// <summary>
        ///  method to trim the zonename part of hostname 
        ///		We get the records with fully qualified domain name, but we need to display only the host
        ///		without the domain name. This method trims it and if so, turns to all lowercase for 
        ///		consistency
        /// </summary>
        private String TrimHostName(string Host, string ZoneName)
        {
            if (Host.EndsWith(ZoneName))
            {
                Host = Host.Remove(Host.Length - ZoneName.Length, ZoneName.Length);
                if (Host.EndsWith("."))
                    Host = Host.Remove(Host.Length - 1, 1);
                return Host.ToLower();
            }
            return Host.ToLower();
        }

	}
	///----------------------------------------------------------------
	///	Form for the SOA record
	///		This class implements the FormTable on the SOA record. 
	///----------------------------------------------------------------
	public class SOAForm : FormTable
	{
		protected override void OnInit ( EventArgs e )
		{
			NumericRow serialRow = new NumericRow ( "SerialNumber", _("MSGID_DNS_38A77C88") );
			serialRow.Unit = Units.NONE;
			serialRow.EditStyle = FormTableRowStyle.READONLY;
			Rows.Add ( serialRow );

			Rows.Add ( new TextBoxRow ( "AdminEmail", _("MSGID_DNS_54847C6") ));

			NumericRow refreshIntRow = new NumericRow ( "RefreshInterval", _("MSGID_DNS_2D3F5313"));
			refreshIntRow.Unit = Units.MINUTES;
			Rows.Add ( refreshIntRow );

			NumericRow retryIntRow = new NumericRow ( "RetryInterval",_("MSGID_DNS_1875BF51"));
			retryIntRow.Unit = Units.MINUTES;
			Rows.Add ( retryIntRow );


			NumericRow expireIntRow = new NumericRow ( "ExpireInterval",_("MSGID_DNS_CE0E1C5") );
			expireIntRow.Unit = Units.DAYS;
			Rows.Add ( expireIntRow );

			NumericRow minTTLRow = new NumericRow ( "MinimumTTL", _("MSGID_DNS_2E616E77"));
			minTTLRow.Unit = Units.SECONDS;
			Rows.Add ( minTTLRow );

		}
			
		/// <summary>
		///  method to create the form created from a SOA record
		/// </summary>
		public void LoadForm ( SOARecord info )
		{
			SortedList items = mapFromSOARecord ( info );

			SetFormProperties ( items );
		}
		/// <summary>
		///  method to map a soa record to a sorted list for passing to fromtable
		/// </summary>
		public SortedList mapFromSOARecord ( SOARecord info )
		{
			SortedList items = new SortedList();
			items["SerialNumber"] = info.SerialNumber;
			items["AdminEmail"] = info.AdminEmail;
			items["RefreshInterval"] = info.RefreshInterval;
			items["RetryInterval"] = info.RetryInterval;
			items["ExpireInterval"] = info.ExpireInterval;
			items["MinimumTTL"] = info.MinimumTTL;
			return items;
		}
		/// <summary>
		///  method to map the form data obtained from a form post to a SOA Record
		/// </summary>
		public SOARecord mapToSOARecord ( )
		{
			// get the collection from the form, then map the relevant properties to the record
			IDictionary items = GetFormProperties();
			return mapToSOARecord ( items );
		}
		/// <summary>
		///  method to map the form data obtaine from a form post to a SOA record
		/// </summary>
		public SOARecord mapToSOARecord ( IDictionary prop )
		{
			SOARecord record = new SOARecord();
			record.SerialNumber = Convert.ToInt32(prop["SerialNumber"]);
			record.AdminEmail = ((string) prop["AdminEmail"]);

            if (((string)prop["AdminEmail"]).StartsWith(".") || ((string)prop["AdminEmail"]).EndsWith("."))
            {
                throw new Minonex.WVH.DNSGenericException("Responsible person cannot start or end with period(.)");
            }
			string[] colonstrings = ((string) prop["AdminEmail"]).Split('.' );
			foreach( string test_string in colonstrings )
			{
				if (test_string.Length >63 )
				{
					throw new Minonex.WVH.DNSGenericException("Responsible person cannot have more than 63 characters between two periods(.)");
				}
			}
			try
			{
				if ( Convert.ToInt32(prop["RefreshInterval"]) > 71582759)
				{
					throw new Minonex.WVH.DNSGenericException("Refresh Interval cannot be greater than 71582759");
				}	
				record.RefreshInterval = Convert.ToInt32( prop["RefreshInterval"] );
			}
			catch
			{
				throw new Minonex.WVH.DNSGenericException("Refresh Interval cannot be greater than 71582759");
			}
			try
			{
				if ( Convert.ToInt32(prop["RetryInterval"]) > 71582759)
				{
					throw new Minonex.WVH.DNSGenericException("Retry Interval cannot be greater than 71582759");
				}	
				record.RetryInterval = Convert.ToInt32( prop["RetryInterval"] );
			}
			catch
			{
				throw new Minonex.WVH.DNSGenericException("Retry Interval cannot be greater than 71582759");
			}
			try
			{
				if ( Convert.ToInt32(prop["ExpireInterval"]) > 49710)
				{
					throw new Minonex.WVH.DNSGenericException("Expire Interval cannot be greater than 49710");
				}	
				record.ExpireInterval = Convert.ToInt32( prop["ExpireInterval"] );
			}
			catch 
			{
				throw new Minonex.WVH.DNSGenericException("Expire Interval cannot be greater than 49710");
			}
			try
			{
				if ( Convert.ToInt64(prop["MinimumTTL"]) > 4294967295)
				{
					throw new Minonex.WVH.DNSGenericException("Minimum time to live should be 0-4294967295 number");
				}	
				record.MinimumTTL = Convert.ToInt64( prop["MinimumTTL"] );
			}
			catch 
			{
				throw new Minonex.WVH.DNSGenericException("Minimum time to live should be 0-4294967295 number");
			}
			return record;
		}
	}
	
	///----------------------------------------------------------------
	///	Form for DNS Zone
	///		This class implements the FormTable on dns_Zone
	///----------------------------------------------------------------
	public class DNSZoneForm : FormTable
	{
		public String ZoneName = "";
		private bool subOnly = false;
		public DNSZoneForm( bool so )
		{
			subOnly = so;
		}


		protected override void OnInit( EventArgs e )
		{		
			if( subOnly )
			{
				Rows.Add ( new SubtitleRow(String.Format(_("MSGID_DNS_33B03B2"), ZoneName )));			
				TextBoxRow hostRow = new TextBoxRow ( "Zone", _("MSGID_DNS_1EA056CE"), FormTableFlags.REQUIRED );
				hostRow.ExtraRightColumnText = "&nbsp;<B>[." + HttpUtility.HtmlEncode(ZoneName) + "]</B>";
				hostRow.EncodeHtml = false;
				Rows.Add ( hostRow );
			}
			else
			{
				Rows.Add ( new SubtitleRow(_("MSGID_DNS_1431C588")));
				Rows.Add ( new TextBoxRow ( "Zone", _("MSGID_DNS_1EA056CE"), FormTableFlags.REQUIRED ) );
			}
			
		}
		/// <summary>
		///  Method to create the form for new creation of DNS zone
		///		can be called to create add forms
		/// </summary>
		public void LoadForm()
		{
			SortedList items = new SortedList();
			items["Zone"] = "";
			
			SetFormProperties ( items );
		}
		/// <summary>
		///  Method to create the form for a given zone; the zone field starts empty
		/// </summary>
		public void LoadForm ( String info )
		{
			SortedList items = new SortedList();
			items["Zone"] = "";
			
			SetFormProperties ( items );
		}
		
		/// <summary>
		///  method to map the form data obtained from a form post to a EDictionary
		///		This reads the form and gets the values from theform posting back and fills in a
		///		typed edictionary before returning it.
		/// </summary>
		public EDictionary mapToZoneDict()
		{
			// get the collection from the form, then map the relevant properties to the record
			IDictionary items = GetFormProperties();
            EDictionary ans = new EDictionary();
            ans.Add("ZoneName", ((string)items["Zone"]).ToLower());
			return ans;
		}
	}
	
	///----------------------------------------------------------------
	///	Form for DNS Reverse Zone and create record
	///		This class implements the FormTable on Reverse Zone
	///----------------------------------------------------------------
	public class DNSPtrForm : FormTable
	{
		/// <summary>
		///  the type of record sent, that determines the type of form created.
		///		Only "PTR" here
		/// </summary>
		public  String RecordType = "PTR";
		public  String ZoneName = "";
		protected override void OnInit( EventArgs e )
		{			
			String tmpString = ZoneName.Replace(".in-addr.arpa", " " );
			tmpString = tmpString.Trim();
			String[] tmp = tmpString.Split('.');
			int len = tmp.Length;
			String tmpPrefix = _("MSGID_DNS_20C825D0");
			switch ( len )
			{
					case 1:
						tmpPrefix = tmpPrefix + String.Format( _("MSGID_DNS_1E8E2DA5"), ZoneName );
						break;
					case 2:
						tmpPrefix = tmpPrefix + String.Format( _("MSGID_DNS_44A7EB6"), ZoneName );
						break;
					case 3:
						tmpPrefix = tmpPrefix + String.Format( _("MSGID_DNS_14B24B4B"), ZoneName );
						break;
					default:	
						ErrorHandler eh = new ErrorHandler( Severity.SEVERE, _("MSGID_DNS_17E38799"),
											 new InvalidIPAddressFormatException(_("MSGID_DNS_3506F535")));
						HttpContext.Current.Session["errorMessage"] = eh.getMessage();
						break;
			}						
			TextBoxRow ipRow = new TextBoxRow("IPAddr", _("MSGID_DNS_128739D2") + tmpPrefix, FormTableFlags.REQUIRED);
			ipRow.ExtraRightColumnText = "&nbsp;<B>[" + HttpUtility.HtmlEncode(ZoneName) + "]</B>";
			ipRow.EncodeHtml = false;
			Rows.Add( ipRow );
			Rows.Add ( new FQDNRow ( "Host", _("MSGID_DNS_12962085"), FormTableFlags.REQUIRED ) );
		}
		/// <summary>
		///  Method to create the form for new creation of DNS record
		///		can be called to create add forms
		/// </summary>
		public void LoadForm()
		{
			SortedList items = new SortedList();
			items["Host"] = "";
			items["IPAddr"] = "";
			SetFormProperties ( items );
		}
		/// <summary>
		///  Method to create the form for modification of existing DNS record
		///		can be called to create modify forms
		/// </summary>
		public void LoadForm ( DNS_Type_Record info )
		{
			SortedList items = mapFromDNSRecord ( (DNS_PTR_Record) info );
			SetFormProperties ( items );
		}

		/// <summary>
		///  method to map the record to a sorted list for passsing to FormTable
		/// </summary>
		public SortedList mapFromDNSRecord ( DNS_PTR_Record info )
		{
			SortedList items = new SortedList();
			items["Host"] = (info.Host);
			items["IPAddr"] = info.IPAddr;
			return items;
		}
		
		/// <summary>
		///  method to map the form data obtained from a form post to a Record
		///		This reads the form and gets the values from the form posting back and fills in a
		///		typed record before returning it.
		/// </summary>
		public DNS_Type_Record mapToDNSRecord()
		{
			// get the collection from the form, then map the relevant properties to the record
			IDictionary items = GetFormProperties();
			return mapToDNSRecord( items );
		}
		/// <summary>
		///  method to map the request data  to a Record
		///		used mainly by soapapi
		/// </summary>
		public DNS_Type_Record mapToDNSRecord( IDictionary prop )
		{
			DNS_PTR_Record record = new DNS_PTR_Record ();
			record.Host = (string) prop["Host"];
			record.IPAddr = (string ) prop["IPAddr"];
			return record;
		}
		

	}
}
