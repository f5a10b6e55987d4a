/*
 * Registers a DNS service component with the hosting frontend. The virtual component supplies its
 * icon, its edit page, two shortcut links and two quota entries, and each of its six form
 * factories builds an AdvancedDNSServiceComponent from a display mode and the operation that asked
 * for it. That form builds a single FormTable with two checkboxes and a required zone count, adds
 * it as its first control, and later reads or writes values through Controls[0]. LoadDefaultData
 * supplies starting values keyed by the same row names.
 */
using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.WVH.ServiceFrontendPlugin;
using ServiceComponentID = Minonex.WVH.ServiceComponentID;

namespace Minonex.Services.DNS
{
	public class DNSVirtualServiceComponent : VirtualServiceComponent
	{
		public DNSVSCConfig Config = null;

		public override ServiceComponentID PluginID
		{
			get {return CommonDefinitions.ServiceComponentID;}
		}

		/// <summary>
		/// The site-plan and form factories differ only in the operation they pass, while the mode
		/// chooses between input, edit and overview rendering.
		/// </summary>
		public override ServiceComponentForm CreateSitePlan()
		{
			return new AdvancedDNSServiceComponent(ServiceComponentForm.Modes.Input, ContextObject.Operation.AddInstance);
		}

		public override ServiceComponentForm EditSitePlan()
		{
			return new AdvancedDNSServiceComponent(ServiceComponentForm.Modes.Edit, ContextObject.Operation.EditInstance);
		}

		public override ServiceComponentForm OverviewSitePlan()
		{
			return new AdvancedDNSServiceComponent(ServiceComponentForm.Modes.OverView, ContextObject.Operation.OverviewInstance);
		}

		public override ServiceComponentForm CreateForm()
		{
			return new AdvancedDNSServiceComponent(ServiceComponentForm.Modes.Input, ContextObject.Operation.AddForm);
		}

		public override ServiceComponentForm EditForm()
		{
			return new AdvancedDNSServiceComponent(ServiceComponentForm.Modes.Edit, ContextObject.Operation.EditForm);
		}

		public override ServiceComponentForm OverviewForm()
		{
			return new AdvancedDNSServiceComponent(ServiceComponentForm.Modes.OverView, ContextObject.Operation.OverviewForm);
		}

		public override string Icon
		{
			get { return "dns.gif"; }
		}

		public override string EditPage
		{
			get { return "list_zones.aspx"; }
		}

		public override string OverviewPage
		{
			get { return null; }
		}

		public override ShortcutLink[] Shortcuts
		{
			get
			{
				// The array length must equal the number of i++ assignments, so adding a third
				// link without enlarging the array throws IndexOutOfRangeException.
				ShortcutLink[] links = new ShortcutLink[2];
				int i = 0;
				links[i++] = new ShortcutLink(_("MSGID_DNS_7B41357"), "add_zone.gif", "AddZone.aspx", "_top");
				links[i++] = new ShortcutLink(_("MSGID_DNS_3E92BF8"), "list_zones.gif", "list_zones.aspx", "_top");
				return links;
			}
		}

		public override QuotaObject[] QuotaObjects
		{
			get
			{
				QuotaObject[] dns_quota = new QuotaObject[2];
				// Both entries share the first identifier and differ in the second, with limits of
				// 5000 and 1000.
				dns_quota[0] = new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE", "A82EFDB9-B9B2-4cd0-80CC-5B53C098B4C3", 5000);
				dns_quota[1] = new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE", "9A9F0D77-7ADC-405e-B673-69442084855B", 1000);
				return dns_quota;
			}
		}
	}

	public class AdvancedDNSServiceComponent : ServiceComponentForm
	{
		/// <summary>
		/// Records which of the six factory calls created this form, and none of the code here
		/// reads it back.
		/// </summary>
		public ContextObject.Operation InvocationContext;

		public AdvancedDNSServiceComponent(Modes mode, ContextObject.Operation InvocationContext) : base(mode)
		{
			this.InvocationContext = InvocationContext;
		}

		public override string ServiceComponentName
		{
			// The key joins the long name and the version with a colon, so a name X at version 2
			// gives "X:2", which is then passed through _.
			get {return _(CommonDefinitions.LongName + ":" + CommonDefinitions.ComponentVersion.ToString());}
		}

		public override ServiceComponentID ServiceComponentID
		{
			get {return CommonDefinitions.ServiceComponentID;}
		}

		/// <summary>
		/// Each Prepare method adds the table as the only control, so GetData and SetData can find
		/// it at Controls[0].
		/// </summary>
		protected override void PrepareAddForm()
		{
			FormTable table = PrepareFormTable();
			table.Mode = FormTableMode.Input;
			Controls.Add(table);
		}

		protected override void PrepareEditForm()
		{
			FormTable table = PrepareFormTable();
			table.Mode = FormTableMode.Edit;
			Controls.Add(table);
		}

		protected override void PrepareOverviewForm()
		{
			FormTable table = PrepareFormTable();
			table.Mode = FormTableMode.OverView;
			Controls.Add(table);
		}

		private FormTable PrepareFormTable()
		{
			FormTable table = new FormTable();
			table.Rows.Add(new CheckBoxRow("AllowSubdomainsOnly", _("MSGID_DNS_239E1D19")));
			table.Rows.Add(new CheckBoxRow("AllowReverseZone", _("MSGID_DNS_E644FE6")));
			// Accepts whole values from 1 to 1000 and is required, and the default of 5 from
			// LoadDefaultData falls inside that range.
			table.Rows.Add(new RangeNumericRow("NumDNSZones", _("MSGID_DNS_3D956DB"), 1, 1000, FormTableFlags.Required));
			table.HasButtons = false;
			return table;
		}

		/// <summary>
		/// The cast assumes a Prepare method has already run, because an empty Controls collection
		/// or a different first control makes this throw.
		/// </summary>
		protected override IDictionary GetData()
		{
			FormTable table = (FormTable) Controls[0];
			return table.GetFormProperties();
		}

        protected override void SetData(IDictionary prop)
        {
            FormTable table = (FormTable) Controls[0];
            table.SetFormProperties(prop);
        } 

        public override IDictionary LoadDefaultData()
        {
            // These keys must match the row names in PrepareFormTable so that SetFormProperties
            // can place each value in its row.
            Hashtable ht = new Hashtable();
            ht["NumDNSZones"] = 5;
            ht["AllowSubdomainsOnly"] = true;
            ht["AllowReverseZone"] = false;
            return ht;
        }
	}
}
