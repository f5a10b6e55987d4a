using System;
using System.Collections;
using System.Net;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.ip_manager
{
	/// <summary>
	/// The form of a scope (addScope, editScope): its name, description, subnet mask,
	/// first address and last address, given or generated as the last address of the
	/// first address's subnet. When a scope is added it also asks whether to add its
	/// addresses, and whether with the subnet and broadcast addresses.
	/// </summary>
	public class AddScopeForm : FormTable
	{
		protected int ScopeID
		{
			get
			{
				if (ViewState["scopeid"] == null)
					return -1;
				return (int) ViewState["scopeid"];
			}
			set
			{
				ViewState["scopeid"] = value;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Title = _("MSGID_269");

			Rows.Add(new TextBoxRow("scopename", _("MSGID_1015"), FormTableFlags.Required));
			Rows.Add(new TextBoxRow("description", _("MSGID_535")));
			Rows.Add(new IPRow("subnetmask", _("MSGID_785"), FormTableFlags.Required));
			Rows.Add(new IPRow("startip", _("MSGID_305"), FormTableFlags.Required));

			EndIPRow endIP = new EndIPRow("endip", _("MSGID_1188"));
			endIP.TextboxID = "endipaddress";
			endIP.TextboxLabel = _("MSGID_SCOPE_USE_ENDIP");
			endIP.RadioButtonID = "useendip";
			endIP.RadioButtonLabel = _("MSGID_SCOPE_GENERATE_ENDIP");
			Rows.Add(endIP);

			if (Mode == FormTableMode.Add)
			{
				Rows.Add(new CheckBoxRow("addips", _("MSGID_SCOPE_ADDIPS")));
				Rows.Add(new CheckBoxRow("addallips", _("MSGID_SCOPE_ADDALLIPS")));
			}
		}

		/// <summary>An empty scope whose end address is generated and whose addresses are added.</summary>
		public void LoadForm()
		{
			ScopeID = -1;
			Hashtable data = new Hashtable();
			EndIPSelectionData endIP = new EndIPSelectionData();
			endIP.GenerateEndIP = true;
			endIP.EndIP = "";
			data["endip"] = endIP;
			data["addips"] = true;
			data["addallips"] = false;
			SetFormProperties(data);
		}

		public void LoadForm(ScopeData scope)
		{
			ScopeID = scope.ID;
			Hashtable data = new Hashtable();
			data["scopename"] = scope.Name;
			data["description"] = scope.Description;
			data["subnetmask"] = scope.SubnetMaskIPAddress;
			data["startip"] = scope.StartIPAddress;
			EndIPSelectionData endIP = new EndIPSelectionData();
			endIP.GenerateEndIP = false;
			endIP.EndIP = scope.EndIPAddress;
			data["endip"] = endIP;
			SetFormProperties(data);
		}

		internal ScopeDS GetData()
		{
			IDictionary properties = GetFormProperties();
			ScopeData scope = new ScopeData();
			scope.ID = ScopeID;
			scope.Name = Text(properties["scopename"]);
			scope.Description = Text(properties["description"]);
			scope.SubnetMaskIPAddress = Text(properties["subnetmask"]);
			scope.StartIPAddress = Text(properties["startip"]);
			EndIPSelectionData endIP = (EndIPSelectionData) properties["endip"];
			if (endIP.GenerateEndIP)
				scope.EndIPAddress = LastOfSubnet(scope.StartIPAddress, scope.SubnetMaskIPAddress);
			else
				scope.EndIPAddress = Text(endIP.EndIP);
			bool addIPs = properties["addips"] != null && Convert.ToBoolean(properties["addips"]);
			bool addAllIPs = properties["addallips"] != null && Convert.ToBoolean(properties["addallips"]);
			return new ScopeDS(scope, addIPs, addAllIPs);
		}

		private static string Text(object value)
		{
			return value == null ? "" : value.ToString().Trim();
		}

		/// <summary>The subnet's last address (its broadcast address): the first address with every host bit set.</summary>
		private static string LastOfSubnet(string start, string mask)
		{
			long first = IPConvert.DBToRealOrder(IPAddress.Parse(start).Address);
			long bits = IPConvert.DBToRealOrder(IPAddress.Parse(mask).Address);
			long last = (first | (~bits & 0xFFFFFFFFL)) & 0xFFFFFFFFL;
			return new IPAddress(IPConvert.RealToDBOrder(last)).ToString();
		}
	}
}
