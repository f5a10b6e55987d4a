/*
 * Admin pages and form tables for the web service component. W3SVCISPConfigure edits the server
 * bandwidth sampling interval. create_parkeddomains adds a parked domain under a site whose w3svc
 * component is flagged "UseAsPDH". The remaining FormTable classes build rows for display or
 * editing. Each page builds its form in RenderForm and wires the form's Command event to
 * Form_Action_Handler. On the first request only, Page_Load calls EnsureChildControls and then
 * fills the form; posted commands then save, redirect or show an error. Every form's
 * SetErrorMessage replaces all rows with a single status-bar row and hides the buttons, so an
 * error stops further editing of that form.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.DataBase;
using Minonex.WVH;
using Minonex.CP.Lib;
using LanmeFen.I18N;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using System.Collections;
using Minonex.WVH.Provisioning;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.DataLayer.DataObjects;

	namespace Minonex.Services.w3svc
{

	/// <summary>
	/// Page for the sampling interval. mW3SvcConfig is null until RenderForm assigns it, so
	/// Page_Load calls EnsureChildControls before touching the field.
	/// </summary>
	public class W3SVCISPConfigure : W3SvcISPAdminPage
	{
		private W3SvcISPConfigureForm mW3SvcConfig;
		public W3SVCISPConfigure()
		{
			this.mW3SvcConfig = null;
 		}

		private void Page_Load(object sender, EventArgs e) 
		{
			// Skipped on postback, so stored values do not overwrite what the user just submitted.
			if(!this.Page.IsPostBack) 
			{
				this.EnsureChildControls();
				try
				{
					W3SvcSCIConfig data = this.SCIBackend.Config;
					// The interval comes from a backend call rather than from the stored config.
					// The result goes through ToString and then Convert.ToInt32, so a non-numeric
					// reply throws and the catch below shows the error in place of the form.
					data.ServerSamplingInterval = Convert.ToInt32((this.SCIBackend.Invoke("GetBWTimeInterval",null)).ToString());
					mW3SvcConfig.LoadForm(data);
				}
				catch(Exception ex)
				{
					mW3SvcConfig.SetErrorMessage(Helper.GetLocalizedMessage(ex));
				}
			}
		}
		
		private void Form_Action_Handler(object sender, CommandEventArgs e) 
		{
			switch (e.CommandName) 
			{
				case "save":
					if (Page.IsValid) 
					{
						try 
						{
							// get posted data
							int tInterval = 0;
							// Posted values are copied into an EDictionary keyed by row ID.
							// Convert.ToInt32 yields 0 for a null value and throws FormatException
							// for text such as "abc". Both cases end in the same message: "0" or
							// "-3" takes the else branch, while "12" is saved and the user is
							// redirected.
							EDictionary updates =new EDictionary (mW3SvcConfig.GetFormProperties());
							Hashtable InterLocal = (Hashtable)updates;
							tInterval = Convert.ToInt32(updates["ServerSamplingInterval"]);
							if (tInterval > 0)
							{
								// The new value is set on the backend config and then persisted.
								// Redirecting only after the save means a failed save keeps the
								// user on the page with an error.
								this.SCIBackend.Config.ServerSamplingInterval = tInterval;
								this.SCIBackend.SaveConfigChanges();
								Response.Redirect("overviewW3SVC.aspx");
							}
							else
							{
								this.SetErrorMessage(_("MSGID_WVH_296B1B85"));
							}

						}
						catch (FormatException) 
						{
							this.SetErrorMessage(_("MSGID_WVH_296B1B85"));
						}
						catch(SDPException) 
						{
							this.SetErrorMessage(_("MSGID_WVH_1F55F26E"));
						}
						catch(Exception) 
						{
							this.SetErrorMessage(_("MSGID_WVH_47CC951"));
						}
					}
					break;
				case "cancel":
					Response.Redirect("../../svc-comp-inst/shortcuts.aspx");
					break;
			}
		}	

		public override void RenderForm() 
		{
			// The toolbar receives Session["SelectedSite"] cast to string, which is null if no
			// site was selected in this session.
			SetDiveInToolbar(new W3SvcISPSingularToolbar(((string)Session["SelectedSite"])));
			Html	Output;
			Output  = new Html();
			mW3SvcConfig = new W3SvcISPConfigureForm();
			
			mW3SvcConfig.Title = _("MSGID_WVH_10129548");

			HelpId = "wvh_changing_iis_bandwidth_sampling_interval_settings";
			mW3SvcConfig.Mode = FormTableMode.Edit;
			// The handler is wired on every render, because the form object is recreated on each
			// request.
			mW3SvcConfig.Command += new CommandEventHandler(this.Form_Action_Handler);
			Output += mW3SvcConfig;
			SetHtml(Output);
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
			this.ID="W3SVCConfigure";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
	/// <summary>
	/// Page that adds a parked domain. The user picks a host site from the list built by
	/// _getpdhlist.
	/// </summary>
	public class create_parkeddomains : W3SvcISPAdminPage
	{
		private ParkedDomainForm m_pdform;

		#region Lifecycle Management
		public create_parkeddomains()
		{
		}
		#endregion

		#region Page_Load event handler
		private void Page_Load(object sender, EventArgs e)
		{
			if(!this.Page.IsPostBack) 
			{
				this.EnsureChildControls();
				if (m_pdform != null)
				{
					m_pdform.LoadForm();
				}
			}
		}
		#endregion
		
		#region RenderForm()
		public override void RenderForm()
		{
			Html output = new Html();
			ArrayList pdhs =  _getpdhlist();
			// With no eligible host sites the page cannot work. An error is stored in the session
			// and the browser is sent back to the list page.
			if(pdhs.Count == 0)
			{
				SetSessionErrorMessage(_("MSGID_WVH_370375C0"), new SDPException(
							_("MSGID_WVH_1AA8BB59"),
							_("MSGID_WVH_376CB30D")));
				// go back to list page		
				Response.Redirect("list_parkeddomains.aspx");
			}
			// The sorted site names are passed to the form, which offers them as the host choices.
			m_pdform = new ParkedDomainForm(pdhs);
			m_pdform.Title = _("MSGID_WVH_19E25C30");
			m_pdform.Mode = FormTableMode.Add;
			HelpId = "wvh_adding_a_parked_domain";
			m_pdform.Command +=new CommandEventHandler(Form_Action_Handler);
			output += m_pdform;
			SetHtml(output);
		}
		#endregion
		
		#region private methods
		/// <summary>
		/// Collects the names of sites that have a "w3svc" component whose config flag "UseAsPDH"
		/// is true. All sites from ProvEngine are walked, then each service, then each component.
		/// </summary>
		private ArrayList _getpdhlist()
		{
			ArrayList pdhlist = new ArrayList();
			SiteInfoList allSites = ProvEngine.GetSiteInfoList(null, true);
			foreach (SiteInfo site in allSites.sites) 
			{
				SiteData sData = site.Site;
				foreach(VirtualServiceInfo vsi in site.Services) 
				{
					VirtualServiceComponentData[] subcomps = vsi.VirtualServiceComponents;
					for(int j = 0; j < subcomps.Length;j++)
					{
						if(subcomps[j].Name == "w3svc")
						{	
							EDictionary w3svccfg = subcomps[j].config;
							try 
							{
								// Any exception from reading or unboxing the flag is swallowed, so
								// a site with a missing or non-bool flag is simply left out.
								if((bool)w3svccfg["UseAsPDH"])
									pdhlist.Add(sData.Name);
							}
							catch 
							{
							}
							// continue with next site, if there are multiple
							// subcomponents of same type in same site, we take
							// first instance only.
							break;
						}
					}
				}
			}
			// Sorted with the default comparer so the choices appear in name order.
			pdhlist.Sort();
			return pdhlist;
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e) 
		{
			switch (e.CommandName) 
			{
				case "add":
					if (Page.IsValid) 
					{
						try 
						{
							// CreateParkedDomain throws on failure, so the redirect to the list
							// only happens after a successful add.
							CreateParkedDomain();
							Response.Redirect("list_parkeddomains.aspx");
						}
						catch (DuplicateHostHeaderException e1)
						{
							this.SetErrorMessage(e1.Message);
						}
						catch (Exception ex) 
						{
							// Walks down to the innermost exception so the user sees the root
							// cause, not a wrapper. For example, a wrapper around a network error
							// shows the network error, formatted into the localized template.
							while (ex != null && ex.InnerException != null)
								ex = ex.InnerException;
							String errMsg  = String.Format(_("MSGID_WVH_2A590F78"), Helper.GetLocalizedMessage(ex));
							this.SetErrorMessage(errMsg);
						}
					}
					break;
				case "cancel":
					Response.Redirect("list_parkeddomains.aspx");
					break;
			}
		}
	
		/// <summary>
		/// Returns the "Server" value from the config of the "WebHosting" service of the site named
		/// pdhname. The first match wins, and "" is returned when no site and service pair matches.
		/// </summary>
		private string getpdhserver(string pdhname)
		{
			string strServer = "";
			SiteInfoList allSites = ProvEngine.GetSiteInfoList(null, true);
			foreach (SiteInfo site in allSites.sites) 
			{
				SiteData sData = site.Site;
				foreach(VirtualServiceInfo vsi in site.Services) 
				{
					if(sData.Name == pdhname && vsi.Name == "WebHosting")
					{
						strServer = (string)vsi.VirtualService.config["Server"];
						return strServer;
					}
				}
			}
			return strServer;
		}
        
		/// <summary>
		/// The form's "pdhname" selects the host site and its server, and "name" is the new domain.
		/// The call also passes Globals.WorkingDomain.
		/// </summary>
		private void CreateParkedDomain()
		{
			IDictionary prop = m_pdform.GetData();
			string radEntry = getpdhserver((string)prop["pdhname"]);
			SCBackend.AddParkedDomain(radEntry, (string)prop["pdhname"], (string)prop["name"],	  Globals.WorkingDomain);
		}
		#endregion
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

	/// <summary>
	/// Edit form with one required numeric row for ServerSamplingInterval, shown with the literal
	/// unit " Hrs".
	/// </summary>
	public class W3SvcISPConfigureForm : FormTable
	{
		public W3SvcISPConfigureForm()
		{
 		}
		
		protected override void OnInit(EventArgs e) 
		{
			Rows.Add(new SubtitleRow(_("MSGID_WVH_5EEFCB3")));
			NumericRow row = new NumericRow("ServerSamplingInterval", _("MSGID_WVH_382C8D47"));
			row.ExtraRightColumnText = " Hrs";
			row.Required = true;
			Rows.Add(row);
			this.HasButtons = true;
		}

		public void SetErrorMessage(string msg) 
		{
			// Buttons are turned off and the row collection is replaced, so the interval row
			// disappears and only the message remains.
			HasButtons = false;
			Rows = new FormTableRowCollection();
	
			TextBoxRow row = new TextBoxRow("StatusBar", _("MSGID_WVH_571B967"));
			row.EditStyle = FormTableRowStyle.StatusBar;
			Rows.Add(row);
			SortedList tmp= new SortedList();
			tmp.Add("StatusBar",msg);
			SetFormProperties(tmp);
		}
		
		/// <summary>
		/// Fills the single row from the config. If filling fails, the buttons are hidden before
		/// the exception is passed up to Page_Load's catch.
		/// </summary>
		public void LoadForm(W3SvcSCIConfig Data) 
		{
			try 
			{
				SortedList c = new SortedList();
				c.Add("ServerSamplingInterval",Data.ServerSamplingInterval);
				HasButtons = true;
     			SetFormProperties(c);
			} 
			catch (Exception e) 
			{
				HasButtons = false;
				throw e;
			}
		}
	}

	/// <summary>
	/// Read-only twin of the configure form. The unit text is localized, and buttons are hidden
	/// only when the form is in Display mode.
	/// </summary>
	public class W3SvcISPOverviewForm : FormTable
	{
		public W3SvcISPOverviewForm()
		{
 		}
		
		protected override void OnInit(EventArgs e) 
		{
			Rows.Add(new SubtitleRow(_("MSGID_WVH_5EEFCB3")));
			NumericRow row = new NumericRow("ServerSamplingInterval", _("MSGID_WVH_382C8D47"));
			row.EditStyle = FormTableRowStyle.ReadOnly;
			row.ExtraRightColumnText = _("MSGID_WVH_9D828AC");
			row.Required = true;
			Rows.Add(row);
			if (this.Mode == FormTableMode.Display)
			{
				this.HasButtons = false;
			}
		}

		public void SetErrorMessage(string msg) 
		{
			HasButtons = false;
			Rows = new FormTableRowCollection();
	
			TextBoxRow row = new TextBoxRow("StatusBar", _("MSGID_WVH_571B967"));
			row.EditStyle = FormTableRowStyle.StatusBar;
			Rows.Add(row);
			SortedList tmp= new SortedList();
			tmp.Add("StatusBar",msg);
			SetFormProperties(tmp);
		}
		
		public void LoadForm(W3SvcSCIConfig Data) 
		{
			try 
			{
				SortedList c = new SortedList();
				c.Add("ServerSamplingInterval",Data.ServerSamplingInterval);
     			SetFormProperties(c);
			} 
			catch (Exception e) 
			{
				HasButtons = false;
				throw e;
			}
		}
	}

	/// <summary>
	/// OnInit adds no rows. LoadForm passes Data.componentList under the key "componentList".
	/// </summary>
	public class ComponentsListForm : FormTable
	{
		public ComponentsListForm()
		{
 		}
		
		protected override void OnInit(EventArgs e) 
		{
		}

		public void SetErrorMessage(string msg) 
		{
			HasButtons = false;
			Rows = new FormTableRowCollection();
	
			TextBoxRow row = new TextBoxRow("StatusBar", _("MSGID_WVH_571B967"));
			row.EditStyle = FormTableRowStyle.StatusBar;
			Rows.Add(row);
			SortedList tmp= new SortedList();
			tmp.Add("StatusBar",msg);
			SetFormProperties(tmp);
		}
		
		public void LoadForm(W3SvcSCIConfig Data) 
		{
			try 
			{
				SortedList c = new SortedList();
				c.Add("componentList",Data.componentList);
     			SetFormProperties(c);
			} 
			catch (Exception e) 
			{
				HasButtons = false;
				throw e;
			}
		}
	}
	/// <summary>
	/// Application pool settings form. ht holds the pool's values keyed by row ID. OnInit reads
	/// ht["PoolIdentity"] and ht["Numberofsites"], so ht must be set with those keys, which only
	/// the two-argument constructor provides.
	/// </summary>
	public class W3SvcAppPoolsConfigureForm : FormTable
	{
		/// <summary>
		/// Set to 0 after a normal build and to -1 once an error replaces the form.
		/// </summary>
		private int FormStatus ;
		private string strPoolName;
		private Hashtable ht;

		public W3SvcAppPoolsConfigureForm()
		{
			FormStatus = 0;
		}

		public W3SvcAppPoolsConfigureForm(string strPool,Hashtable htbl)
		{
			FormStatus = 0;
			strPoolName = strPool;
			ht = htbl;
		}
		
		protected override void OnInit(EventArgs e) 
		{
			Rows.Add(new SubtitleRow(_("MSGID_WVH_74C3BAB")));
			

			TextBoxRow rowName= new TextBoxRow("AppPoolId", _("MSGID_WVH_23D58701"));
			rowName.Required =true;
			rowName.EditStyle = FormTableRowStyle.ReadOnly;
			Rows.Add(rowName);

			TextBoxRow rowPoolId = new TextBoxRow("PoolId", _("MSGID_WVH_6F0F6A6"));
			rowPoolId.Required =false;
			rowPoolId.ExtraRightColumnText = ((ht["PoolIdentity"]).ToString());
			rowPoolId.EditStyle = FormTableRowStyle.ReadOnly;
			Rows.Add(rowPoolId);

			TextBoxRow rowSiteCount= new TextBoxRow("SiteCount", _("MSGID_WVH_CBA3B66"));
			rowSiteCount.Required =false;
			rowSiteCount.ExtraRightColumnText = ((ht["Numberofsites"]).ToString());
			rowSiteCount.EditStyle = FormTableRowStyle.ReadOnly;
			Rows.Add(rowSiteCount);

			Rows.Add(new SubtitleRow(_("MSGID_WVH_D09DC")));


			CheckBoxRow rowIdleTimeoutPolicy= new CheckBoxRow("IdleTimeoutPolicy",_("MSGID_WVH_227A9C15"));
			Rows.Add(rowIdleTimeoutPolicy);

			TextBoxRow rowIdleTimeout= new TextBoxRow("IdleTimeout", _("MSGID_WVH_2E194106"));
			Rows.Add(rowIdleTimeout);

			CheckBoxRow rowRequestQueuePolicy= new CheckBoxRow("RequestQueuePolicy",_("MSGID_WVH_3706B837"));
			Rows.Add(rowRequestQueuePolicy);

			TextBoxRow rowAppPoolQueueLength= new TextBoxRow("AppPoolQueueLength", _("MSGID_WVH_3B03EA30"));
			Rows.Add(rowAppPoolQueueLength);

			CheckBoxRow rowCpuPolicy= new CheckBoxRow("CpuPolicy",_("MSGID_WVH_22925BC1"));
			Rows.Add(rowCpuPolicy);

			// Range rows bound their input. CPU limit accepts 0 to 100, reset interval 1 to 1440,
			// and the restart time and request counts 0 to 4000000.
			RangeNumericRow rowCpuLimit= new RangeNumericRow("CpuLimit", _("MSGID_WVH_36DA7B55"),0,100);
			Rows.Add(rowCpuLimit);

			RangeNumericRow rowCpuResetInterval= new RangeNumericRow("CpuResetInterval", _("MSGID_WVH_252B529F"),1,1440);
			Rows.Add(rowCpuResetInterval);

			AutoRadioButtonsRow rowCpuAction= new AutoRadioButtonsRow("CpuAction", _("MSGID_WVH_2873602E"));
			rowCpuAction.AddItem(_("MSGID_WVH_1E2FA628"));
			rowCpuAction.AddItem(_("MSGID_WVH_4D11232"));
			Rows.Add(rowCpuAction);

			Rows.Add(new SubtitleRow(_("MSGID_WVH_223F7880")));

			CheckBoxRow rowRestartaftertimePolicy= new CheckBoxRow("RestartaftertimePolicy",_("MSGID_WVH_2E04C3D0"));
			Rows.Add(rowRestartaftertimePolicy);

			RangeNumericRow rowPeriodicRestartTime = new RangeNumericRow("PeriodicRestartTime", _("MSGID_WVH_27046F42"),0,4000000);
			Rows.Add(rowPeriodicRestartTime);

			CheckBoxRow rowRestartafterrequestsPolicy= new CheckBoxRow("RestartafterrequestsPolicy",_("MSGID_WVH_20AFEEEE"));
			Rows.Add(rowRestartafterrequestsPolicy);

			RangeNumericRow rowPeriodicmaxrequests = new RangeNumericRow("PeriodicRestartRequests", _("MSGID_WVH_324A9A70"),0,4000000);
			Rows.Add(rowPeriodicmaxrequests);

			CheckBoxRow rowRestartvirtualmemoryPolicy= new CheckBoxRow("RestartvirtualmemoryPolicy",_("MSGID_WVH_2B2CEFB2"));
			Rows.Add(rowRestartvirtualmemoryPolicy);

			TextBoxRow rowMaxVirMemInMB = new TextBoxRow("PeriodicRestartMemory", _("MSGID_WVH_B73CDAF"));
			Rows.Add(rowMaxVirMemInMB);

			CheckBoxRow rowRestartphysicalmemoryPolicy= new CheckBoxRow("RestartphysicalmemoryPolicy",_("MSGID_WVH_2B901F46"));
			Rows.Add(rowRestartphysicalmemoryPolicy);

			TextBoxRow rowMaxmemoryInMB = new TextBoxRow("PeriodicRestartPrivateMemory", _("MSGID_WVH_3A264291"));
			Rows.Add(rowMaxmemoryInMB);

			TextBoxRow rowMaxProcesses = new TextBoxRow("MaxProcesses", _("MSGID_WVH_5D471C5"));
			rowMaxProcesses.Required = true;
			Rows.Add(rowMaxProcesses);

			// Writes the pool name into the caller's hashtable. The read-only AppPoolId row then
			// gets its value from ht like every other row.
			ht["AppPoolId"]=strPoolName;

			// Passing null makes the override below fall back to ht, filling every row whose ID
			// appears there.
			SetFormProperties(null);
			FormStatus = 0;
			if(this.Mode == FormTableMode.Edit)
			{
				this.HasButtons = true;
			}
		}

		public void SetErrorMessage(string msg) 
		{
			FormStatus = -1;
			HasButtons = false;
			Rows = new FormTableRowCollection();
	
			TextBoxRow row = new TextBoxRow("StatusBar", _("MSGID_WVH_571B967"));
			row.EditStyle = FormTableRowStyle.StatusBar;
			Rows.Add(row);
			SortedList tmp= new SortedList();
			tmp.Add("StatusBar",msg);
			SetFormProperties(tmp);
		}
		
		public void LoadForm(W3SvcSCIConfig Data) 
		{
			try 
			{
				// The Data argument is not read; the rows are filled from ht.
				SetFormProperties((IDictionary)ht);
			} 
			catch (Exception e) 
			{
				FormStatus = -1;
				HasButtons = false;
				throw e;
			}
		}

		/// <summary>
		/// Assigns DataItem only to data rows whose ID is a key in properties, leaving other rows
		/// untouched. For example, {IdleTimeout: 20, Foo: 1} sets the IdleTimeout row and ignores
		/// Foo. EnsureChildControls runs first so the rows exist.
		/// </summary>
		public override void SetFormProperties(IDictionary properties)
		{
			if (properties == null)
				properties = (IDictionary)ht;
			
			EnsureChildControls();
			
			foreach (FormTableRow rowWalker in Rows) 
			{
				if (rowWalker is FormTableDataRow) 
				{
					FormTableDataRow formWalker = (FormTableDataRow)rowWalker;
					if (properties.Contains(formWalker.ID)) 
					{
						rowWalker.DataItem = properties[formWalker.ID];
					}
				}
			}
		}
	}

	/// <summary>
	/// Certificate request form. DisplayCertificateText follows LoginLevelData["ShowRequest"]. When
	/// true, the form adds a read-only certificate text area and uses a different label for the add
	/// button.
	/// </summary>
	public class SSLForm : FormTable
	{
		public bool DisplayCertificateText = false;
		
		public SSLForm () {
		}
		
		protected override void OnInit(EventArgs e) 
		{
			try {
				// A missing or non-boolean session value makes Convert.ToBoolean throw, and the
				// catch falls back to false.
				DisplayCertificateText = Convert.ToBoolean(Minonex.CP.Lib.Globals.LoginLevelData["ShowRequest"]);
			}
			catch {
				DisplayCertificateText = false;
			}
			if (DisplayCertificateText) {
				Rows.Add (new SubtitleRow (_("MSGID_WVH_2065E4A7")));
				TextAreaRow CertificateTextArea = new TextAreaRow ("Text", _("MSGID_WVH_2065E4A7"));
				CertificateTextArea.Rows = 20;
				CertificateTextArea.TextWidth = 20;
				CertificateTextArea.EditStyle = FormTableRowStyle.ReadOnly;
				Rows.Add (CertificateTextArea);
			}
			
			Rows.Add (new SubtitleRow (_("MSGID_WVH_2EFF4A6A")));

		    	TextBoxRow CountryCodeTextBox =new TextBoxRow ("CountryCode", _("MSGID_WVH_2019FD8A"), FormTableFlags.Required);
			CountryCodeTextBox.ExtraRightColumnText = _("MSGID_WVH_3ADAEFC5");
			Rows.Add(CountryCodeTextBox);
			Rows.Add(new TextBoxRow("State", _("MSGID_WVH_22B27D32"), FormTableFlags.Required));
			Rows.Add(new TextBoxRow("City", _("MSGID_WVH_155F8526"), FormTableFlags.Required));
			Rows.Add(new TextBoxRow("Company", _("MSGID_WVH_296761D9"), FormTableFlags.Required));
			Rows.Add(new TextBoxRow("Organization", _("MSGID_WVH_8D9E867"), FormTableFlags.Required));
			TextBoxRow CommonNameTextBox = new TextBoxRow("CommonName", _("MSGID_WVH_1F505BEB"), FormTableFlags.Required);
			// CommonName is read-only in Add mode; LoadForm(string) fills it with the site name.
			CommonNameTextBox.AddStyle = FormTableRowStyle.ReadOnly;
			Rows.Add(CommonNameTextBox);
			Rows.Add(new EmailRow("Email", _("MSGID_WVH_123ADB7F"), FormTableFlags.Required));

			if (DisplayCertificateText)
			{
				AddButton("add",_("MSGID_WVH_14F98A51"),true);
			}
			else
			{
				AddButton ("add", _("MSGID_WVH_B4AD345"),true);
			}

			AddButton ("cancel", _("MSGID_WVH_32BFF32D"),false);
		}
		
		/// <summary>
		/// When ShowRequest is true, fields come from the subject and text stored in
		/// LoginLevelData, so "W3SVCSSLCertificateSubject" must be set there. Otherwise the fields
		/// are blank with country "us". CommonName is always the given site.
		/// </summary>
		public void LoadForm (String site) {
			SortedList c = new SortedList();
			try {
				DisplayCertificateText = Convert.ToBoolean(Minonex.CP.Lib.Globals.LoginLevelData["ShowRequest"]);
			}
			catch {
				DisplayCertificateText = false;
			}
			if (DisplayCertificateText)
			{
				W3SVCSSLCertificate CertificateSubject = (W3SVCSSLCertificate) Minonex.CP.Lib.Globals.LoginLevelData["W3SVCSSLCertificateSubject"];
				c.Add("Text", Minonex.CP.Lib.Globals.LoginLevelData["W3SVCSSLCertificateText"]);
				c.Add("CountryCode", CertificateSubject.CountryCode);
				c.Add("State", CertificateSubject.State);
				c.Add("City", CertificateSubject.City);
				c.Add("Company", CertificateSubject.Company);
				c.Add("Organization", CertificateSubject.Organization);
				c.Add("CommonName", site);
				c.Add("Email", CertificateSubject.Email);
			}
			else
			{
				c.Add("CountryCode", "us");
				c.Add("State", "");
				c.Add("City", "");
				c.Add("Company", "");
				c.Add("Organization", "");
				c.Add("CommonName", site);
				c.Add("Email", "");
			}
			SetFormProperties (c);
		}
		
		public void LoadForm (W3SVCSSLCertificate CertificateSubject) {
			SortedList c = mapFromW3SVCSSLCertificate(CertificateSubject);
			SetFormProperties(c);
		}
		
		/// <summary>
		/// Text is added only when the text-area row exists. That depends on
		/// DisplayCertificateText, which OnInit sets.
		/// </summary>
		public void LoadForm (W3SVCSSLCertificate CertificateSubject, String CertificateText) {
			SortedList c = mapFromW3SVCSSLCertificate(CertificateSubject);
			if (DisplayCertificateText)
				c.Add("Text", CertificateText);
			SetFormProperties(c);
		}

		public SortedList mapFromW3SVCSSLCertificate(W3SVCSSLCertificate info) {
            SortedList c = new SortedList();
			// A code that Countries does not know is replaced by "ot" so the country field always
			// holds a known value; for example, "xx" becomes "ot".
			if (LanmeFen.I18N.Countries.Instance.ExistsCode(info.CountryCode))
				c.Add("CountryCode", info.CountryCode);
			else
				c.Add("CountryCode", "ot");
			c.Add("State", info.State);
			c.Add("City", info.City);
			c.Add("Company", info.Company);
			c.Add("Organization", info.Organization);
			c.Add("CommonName", info.CommonName);
			c.Add("Email", info.Email);
			return (c);
		}
		
		public W3SVCSSLCertificate mapToW3SVCSSLCertificate() 
		{
			IDictionary prop = this.GetFormProperties();
			return mapToW3SVCSSLCertificate(prop);
		}
		
		/// <summary>
		/// Reads form values by key and casts them. A value of another type throws
		/// InvalidCastException, and a missing key leaves the field null.
		/// </summary>
		public W3SVCSSLCertificate mapToW3SVCSSLCertificate(IDictionary prop) 
		{
			W3SVCSSLCertificate cert = new W3SVCSSLCertificate();
			cert.CountryCode = (string) prop["CountryCode"];
			cert.State = (string) prop["State"];
			cert.City = (string) prop["City"];
			cert.Company = (string) prop["Company"];
			cert.Organization = (string) prop["Organization"];
			cert.CommonName = (string) prop["CommonName"];
			cert.Email = (string) prop["Email"];
			cert.KeyId = (byte[]) prop["KeyId"];
			return cert;
		}
	}
}
