/*
 * Toolbars that add their items in OnInit, each with a localized label, a target page and a key.
 * The two SSL toolbars add the same items and differ only in when the edit item appears, which
 * depends on defaultInstalled (true unless set otherwise).
 */
namespace Minonex.Services.w3svc
{
	using System;
	using System.Web.UI.WebControls;
	using LanmeFen.UI;

	internal class SSLSingularToolbar : IEToolbar {
		protected override void OnInit(EventArgs e){
			AddItem(_("MSGID_WVH_B4AD345"), "ssl_generate.aspx", "generate");
			AddItem(_("MSGID_WVH_5193FA3"), "ssl_save.aspx", "import");
			AddItem(_("MSGID_WVH_2251A1AA"), "ssl_assign.aspx", "assign");
			AddItem(_("MSGID_WVH_297D44AF"), "ssl_view.aspx", "viewcurrent");
			
			// The edit item is added only while defaultInstalled is true, and it is read here in
			// OnInit, so a value set after OnInit has run does not change the items.
			if (defaultInstalled){
				AddItem(_("MSGID_WVH_AA84F3A"), "ssl_edit.aspx", "editcurrent");
			}
			AddItem(_("MSGID_WVH_32A656AA"), "ssl_uninstall.aspx", "uninstall");
		}
		private bool m_defaultInstalled = true;
		public bool defaultInstalled {
			get {
				return m_defaultInstalled;
			}
			set {
				m_defaultInstalled = value;
			}
		}
	}

	internal class ISPSSLSingularToolbar : IEToolbar {
		protected override void OnInit(EventArgs e){
			AddItem(_("MSGID_WVH_B4AD345"), "ssl_generate.aspx", "generate");
			AddItem(_("MSGID_WVH_5193FA3"), "ssl_save.aspx", "import");
			AddItem(_("MSGID_WVH_2251A1AA"), "ssl_assign.aspx", "assign");
			AddItem(_("MSGID_WVH_297D44AF"), "ssl_view.aspx", "viewcurrent");

			// This is the reverse of the toolbar above: with the default of true the edit item is
			// left out, so it appears only if defaultInstalled is set to false before OnInit runs.
			if (!defaultInstalled){
				AddItem(_("MSGID_WVH_AA84F3A"), "ssl_edit.aspx", "editcurrent");
			}
			AddItem(_("MSGID_WVH_32A656AA"), "ssl_uninstall.aspx", "uninstall");
		}
		private bool m_defaultInstalled = true;
		public bool defaultInstalled {
			get {
				return m_defaultInstalled;
			}
			set {
				m_defaultInstalled = value;
			}
		}
	}

	internal class ParkedDomainToolBar : IEToolbar {
		protected override void OnInit(EventArgs e){
			AddItem(_("MSGID_WVH_19E25C30"), "config_parkedDomain.aspx", "add");
		}
	}

	internal class TargetDomainToolbar : IEToolbar {
		protected override void OnInit(EventArgs e){
			AddItem(_("MSGID_WVH_2457E99A"), "targetDomain.aspx", "list");
		}
		
	}
}
