/*
 * Site admin page showing a web hosting service's quotas, type and IP address. RenderForm fetches
 * the details from WebHostingVSCBackend, places a view-only WebHostingDetailsTable in the page
 * html and then fills it. The table's LoadData maps negative quotas and the IP-based flag to
 * localized text.
 */
using System;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;

namespace Minonex.Services.WebHosting
{
    public class WebHostingDetails : Minonex.CP.siteadmin.VirtualServicePage
    {
        private WebHostingDetailsTable webHostingDetailsTable;

        private void Page_Load(object sender, System.EventArgs e)
		{
			// Child controls are built only on the first request, not on postbacks.
			if (!this.Page.IsPostBack)
				this.EnsureChildControls();
		}

        public override void RenderForm()
        {
            Html html = new Html();
            webHostingDetailsTable = new WebHostingDetailsTable();
            WebHostingVSCBackend backEndAgent = new WebHostingVSCBackend();
            EDictionary viewState = backEndAgent.GetWebHostingDetails();
            webHostingDetailsTable = new WebHostingDetailsTable();
            webHostingDetailsTable.Mode = FormTableMode.View;
            // View mode with no buttons means the table only displays values.
            webHostingDetailsTable.HasButtons = false;
            webHostingDetailsTable.Title = _("MSGID_WVH_B36CD45");
            HelpId = "wvh_viewing_general_information";
            html += webHostingDetailsTable;
            SetHtml(html);
            // Values are set after the table has been added to the html.
            webHostingDetailsTable.LoadData(viewState);
        }

		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			// InitializeComponent runs first so that Page_Load is attached before the base class's
			// init runs.
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
    }

    public class WebHostingDetailsTable : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            // The row names here are the keys LoadData writes, so the two must stay in step.
            TextBoxRow bandwidthRow = new TextBoxRow("bandwidthquota", _("MSGID_WVH_C7F8F07"));
            bandwidthRow.ExtraRightColumnText = _("MSGID_WVH_9677806");            
			this.Rows.Add(bandwidthRow);            

            TextBoxRow diskquotaRow = new TextBoxRow("diskquota", _("MSGID_WVH_28762B6F"));
            diskquotaRow.ExtraRightColumnText = _("MSGID_WVH_31421B8F");            
			this.Rows.Add(diskquotaRow);

            TextBoxRow orgTypeRow = new TextBoxRow("orgtype", _("MSGID_WVH_28C90EB0"));            
			this.Rows.Add(orgTypeRow);

            TextBoxRow ipRow = new TextBoxRow("ip", _("MSGID_WVH_7AC9FFE"));            
			this.Rows.Add(ipRow);            
        }
        /// <summary>
		/// Loads the FormTable with stored values.
		/// </summary>
        public void LoadData(EDictionary table)
        {
            System.Collections.Hashtable storedValues = new System.Collections.Hashtable();
            
            // A negative quota is shown as the same localized message for both bandwidth and disk;
            // zero or more is shown as stored. Example: -1 shows the message, while 500 shows 500.
            if (Convert.ToInt32(table["bandwidthquota"]) < 0)
                storedValues["bandwidthquota"] = _("MSGID_WVH_37E7A24E");
            else
                storedValues["bandwidthquota"] = table["bandwidthquota"];

            if (Convert.ToInt32(table["diskquota"]) < 0)
                storedValues["diskquota"] = _("MSGID_WVH_37E7A24E");
            else
                storedValues["diskquota"] = table["diskquota"];

            storedValues["ip"] = table["ip"];
            // The table must hold a boxed bool under isipbased; true and false pick two different
            // localized labels.
            if ((bool)table["isipbased"])
                storedValues["orgtype"] = _("MSGID_WVH_F57DA5B");
            else
                storedValues["orgtype"] = _("MSGID_WVH_166BBDB3");

			this.SetFormProperties(storedValues);
		}
    }
}
