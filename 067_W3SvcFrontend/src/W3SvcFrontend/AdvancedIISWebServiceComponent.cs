namespace Minonex.Services.w3svc
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Collections;
	using LanmeFen.WVH;
	using System.Web.UI.WebControls;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using Minonex.WVH.Common;
	using Minonex.WVH.ServiceFrontendPlugin;

	public class AdvancedIISWebServiceComponent : ServiceComponentForm
	{	
		public ContextObject.Operation InvocationContext;
		
		private bool isPlan(){
			switch (InvocationContext){
				case ContextObject.Operation.AddPlan:
				case ContextObject.Operation.EditPlan:
				case ContextObject.Operation.DeletePlan:
					return true;
			}
			return false;
		}
		
		public AdvancedIISWebServiceComponent(Modes mode, ContextObject.Operation InvocationContext) : base(mode)
		{
			this.InvocationContext = InvocationContext;
		}

		public override string ServiceComponentName
		{
			get { return _("MSGID_WVH_3148A07D"); }
		}

		/// <summary>
		/// Web service component ID
		/// </summary>
		public override Minonex.WVH.ServiceComponentID ServiceComponentID
		{
			get { return new Minonex.WVH.ServiceComponentID("w3svc", "1.0"); }
		}

		/// <summary>
		/// Called when the add form is to be loaded
		/// </summary>
		protected override void PrepareAddForm() 
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.Add;
			Controls.Add(formTable);
		}

		/// <summary>
		/// Called when the edit form is to be loaded
		/// </summary>
		protected override void PrepareEditForm() 
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.Edit;
			Controls.Add(formTable);
		}

		/// <summary>
		/// Called when the list of all items (along with commands) 
		/// </summary>
		protected override void PrepareOverviewForm() 
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.Overview;
			Controls.Add(formTable);
		}

		/// <summary>
		/// Prepares a form table with all the rows
		/// </summary>
		private FormTable PrepareFormTable() 
		{			
			FormTable f = new FormTable();
			f.HasButtons = false;

		//Add the general header	
			f.Rows.Add(new SubtitleRow(_("MSGID_WVH_A27C976")));

		//Add the Microsoft .NET checkbox row
			f.Rows.Add(new DotNetCheckBoxRow("EnableDotNet", _("MSGID_WVH_17506176")));

		//Add the SSL checkbox row
			f.Rows.Add(new CheckBoxRow("DefaultSSL", _("MSGID_WVH_A5B79B1")));

		//Add the SSL checkbox row
			CheckBoxRow sslCheckBoxRow = new CheckBoxRow("SSL", _("MSGID_WVH_23F78548"));
			sslCheckBoxRow.EmbeddedHelpMsg = _("MSGID_WVH_169E084E");
			f.Rows.Add(sslCheckBoxRow);

		//Add the Secure SSL checkbox row
			CheckBoxRow secureSSLCheckBoxRow = new CheckBoxRow("SharedSSL", _("MSGID_WVH_385ED7E2"));
			secureSSLCheckBoxRow.EmbeddedHelpMsg = _("MSGID_WVH_28AACA16");
			f.Rows.Add(secureSSLCheckBoxRow);

			TextBoxRow textBoxRow = new TextBoxRow("SharedSSLHost", _("MSGID_WVH_150351B6"));
			textBoxRow.EmbeddedHelpMsg = _("MSGID_WVH_1FC5B4A9");
			f.Rows.Add(textBoxRow);

		//Add the SSI checkbox row
			f.Rows.Add(new CheckBoxRow("SSI", _("MSGID_WVH_2A9F6012")));

		//Add the log settings checkbox row
			f.Rows.Add(new CheckBoxRow("SiteLogs", _("MSGID_WVH_2AAE46C5")));

		//Add the Host Headers checkbox row
			f.Rows.Add(new CheckBoxRow("HostHeaders", _("MSGID_WVH_368ADA8C")));

		//Add the PDH checkbox row
			CheckBoxRow useAsPDHRow = new CheckBoxRow("UseAsPDH", _("MSGID_WVH_5A6CF43"));
			useAsPDHRow.EmbeddedHelpMsg = _("MSGID_WVH_31C99D76");
			f.Rows.Add(useAsPDHRow);
			
		//Add the max subdomain row
			InfiniteNumericRow infiniteNumericRow = new InfiniteNumericRow("MaxSubDomains", _("MSGID_WVH_31623D00"), true);
			if (isPlan() != true){
				infiniteNumericRow.Required = true;
			}
			f.Rows.Add(infiniteNumericRow);

			// ----- Site Logging Options -----
			f.Rows.Add(new SubtitleRow(_("MSGID_WVH_38EBF04C")));

		//Add the log format dropdown
			DropDownListRow logTypeRow;
			if (Mode == Modes.Edit) {
				logTypeRow = new DropDownListRow("LogType", _("MSGID_WVH_1D31DD18"));
			} else {
				logTypeRow = new DropDownListRow("LogType", _("MSGID_WVH_394AEEFE"));
			}

			logTypeRow.AddItem("W3C Extended Log File Format", _("MSGID_WVH_2E053B06"));
			logTypeRow.AddItem("Microsoft IIS Log File Format", _("MSGID_WVH_12F684D7"));
			logTypeRow.AddItem("NCSA Common Log File Format", _("MSGID_WVH_35F471F2"));
			logTypeRow.EmbeddedHelpMsg = _("MSGID_WVH_1BE4EA74");
			f.Rows.Add(logTypeRow);

		//Add the change log format checkbox row
			f.Rows.Add(new CheckBoxRow("ChangeLogFormat", _("MSGID_WVH_20FF1883")));

		//Add the timeout quota row
			NumericRow numericRow = new NumericRow("Timeout", _("MSGID_WVH_10FA044C"));
			if (isPlan() != true){
				numericRow.Required = true;
			}
			numericRow.Unit = Units.Seconds;
			f.Rows.Add(numericRow);
		//Add the max connections row
			infiniteNumericRow = new InfiniteNumericRow("MaxConnections",_("MSGID_WVH_136823E9"), true);
			if (isPlan() != true){
				infiniteNumericRow.Required = true;
			}
			f.Rows.Add(infiniteNumericRow);

		//Add the performance bias row
			AutoRadioButtonsRow autoRadioButtonRow = new AutoRadioButtonsRow("Hits", _("MSGID_WVH_23BA84DD"));
			autoRadioButtonRow.AddItem(_("MSGID_WVH_A0553F9"));
			autoRadioButtonRow.AddItem(_("MSGID_WVH_20D4B877"));
			autoRadioButtonRow.AddItem(_("MSGID_WVH_84A7BF1"));
			f.Rows.Add(autoRadioButtonRow);

		//Add the reverse DNS checkbox row
			f.Rows.Add(new CheckBoxRow("ReverseDNS", _("MSGID_WVH_F82B19C")));

			// ----- Site Bandwidth -----
			f.Rows.Add(new SubtitleRow(_("MSGID_WVH_47D4086")));

		//Add the enable bandwidth quota checkbox
			f.Rows.Add(new CheckBoxRow("EnableBWQuota", _("MSGID_WVH_2DB52307")));

		//Add the bandwidth quota row
			NumericRow bandwidthQuotaRow = new NumericRow("BandwidthQuota", _("MSGID_WVH_35129970"));
			bandwidthQuotaRow.ExtraRightColumnText = _("MSGID_WVH_38DD80CF");
			if (isPlan() != true){
				bandwidthQuotaRow.Required = true;
			}
			f.Rows.Add(bandwidthQuotaRow);
		
			// ----- Site Access -----
			f.Rows.Add(new SubtitleRow(_("MSGID_WVH_341B554E")));


		//Add read checkbox
			CheckBoxRow readCheckBoxRow = new CheckBoxRow("IISPermRead", _("MSGID_WVH_25A641E0"));
			f.Rows.Add(readCheckBoxRow);

		//Add write checkbox
			f.Rows.Add(new CheckBoxRow("IISPermWrite", _("MSGID_WVH_2CD59E91")));

		//Add directory browsing checkbox
			f.Rows.Add(new CheckBoxRow("IISPermDirectoryBrowsing", _("MSGID_WVH_33F25AE4")));

			// ------ Executie Permissions -----
			f.Rows.Add(new SubtitleRow(_("MSGID_WVH_23434F49")));

		//Add Radio buttons for Execute Permissions
			AutoRadioButtonsRow execRadioButtonRow = new AutoRadioButtonsRow("IISPermExec", _("MSGID_WVH_7FF833F"));			
			execRadioButtonRow.AddItem(_("MSGID_WVH_52CCE6D"));
			execRadioButtonRow.AddItem(_("MSGID_WVH_E5D53C2"));
			execRadioButtonRow.AddItem(_("MSGID_WVH_141E36BE"));
			f.Rows.Add(execRadioButtonRow);

		//Add Radio buttons for IIS Application Protection
		//Radio buttons with a JavaScript  checking to present a warning message
			AutoRadioButtonsRow applProtectionRadioButtonRow = new AutoRadioButtonsRow("IISApplProtection", _("MSGID_WVH_C33A7EA"));			
			applProtectionRadioButtonRow.AddItem(_("MSGID_WVH_1A934FB8"));
			applProtectionRadioButtonRow.ClientFunctionName = "Trial";
			applProtectionRadioButtonRow.ClientFunctionDefinition = "function Trial(option_id) {\n   if (option_id != 1)\n   alert('WARNING:Microsoft .NET Applications require \"Dedicated Pool\".');\n   }\n";
			applProtectionRadioButtonRow.AddItem(_("MSGID_WVH_70EC40B"));
			applProtectionRadioButtonRow.ClientFunctionName = "Trial";
			applProtectionRadioButtonRow.ClientFunctionDefinition = "function Trial(option_id) {\n   if (option_id != 1)\n   alert('WARNING:Microsoft .NET Applications require \"Dedicated Pool\".');\n   }\n";
			f.Rows.Add(applProtectionRadioButtonRow);

			//hidden row to send the url
			HiddenRow cpUrlRow = new HiddenRow("CPUrl");
			f.Rows.Add(cpUrlRow);

			return f;
		}

		protected override System.Collections.IDictionary GetData()
		{
			FormTable f = (FormTable)Controls[0];

			EDictionary eDict = new EDictionary(f.GetFormProperties());
			if(eDict.ContainsKey("Timeout"))
				return f.GetFormProperties();

			throw new Exception(_("MSGID_WVH_9EE0B82"));
		}

		protected override void SetData(System.Collections.IDictionary prop)
		{
			FormTable f = (FormTable)Controls[0];
			prop["CPUrl"] = Page.Server.MachineName;
			f.SetFormProperties(prop);
		}

		/// <summary>
		/// Loads default data that will be displayed on the user interface.
		/// </summary>
		/// <returns>IDictionary with default data</returns>
		public override System.Collections.IDictionary LoadDefaultData()
		{
			Hashtable h = new Hashtable();

			h["EnableDotNet"] = false;
			h["SSI"] = true;
			h["DefaultSSL"] = false;
			h["SSL"] = false;
			h["SiteLogs"] = true;
			h["HostHeaders"] = true;
			h["UseAsPDH"] = false;
			h["MaxSubDomains"] = 10;
			h["ChangeLogFormat"] = true;
			h["LogType"] = "W3C Extended Log File Format";
			h["MaxConnections"] = 1000;
			h["Timeout"] = 900;
			h["Hits"] = 1;
			h["ReverseDNS"] = false;
			h["EnableBWQuota"] = false;
			h["BandwidthQuota"] = 1024;
			h["IISPermRead"] = true;
			h["IISPermWrite"] = false;
			h["IISPermDirectoryBrowsing"] = false;
			h["IISPermExec"] = 1;
			h["IISApplProtection"] = 0;
			
			return h;
		}
	}
}
