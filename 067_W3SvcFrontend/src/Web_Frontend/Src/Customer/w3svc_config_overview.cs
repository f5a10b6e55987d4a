/*
 * Shows the current web service configuration from VSCBackend.Config as a read-only W3SVCForm
 * without buttons, loaded on the first request. The nested ConfigSingularToolbar adds a single
 * entry pointing to config_edit.aspx, the page where changes are made.
 */
using System;

using Minonex.CP.Lib;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.DDF;
using LanmeFen;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using static LanmeFen.UI.I18N.Helper;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// A Class to display the Current Configuration
	/// </summary>
	public class w3svc_config_overview : W3svcOrgAdminPage
	{
		private W3SVCForm m_W3SVCForm;

		#region InitPage and StorePage

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if(!this.Page.IsPostBack)
			{
				EnsureChildControls();
				m_W3SVCForm.LoadForm(VSCBackend.Config);
			} //end if
		} //end OnLoad

		#endregion

		#region Required by WebForms Framework
		public override void RenderForm()
		{
			this.SetDiveInToolbar(new w3svc_config_overview.ConfigSingularToolbar());

			Html html = new Html();
			m_W3SVCForm = new W3SVCForm(VSCBackend.Config);
			m_W3SVCForm.Title = _("MSGID_WVH_681ABA0");
			m_W3SVCForm.Mode  = FormTableMode.Display;
			// With Display mode and no buttons, this form raises no commands, so no Command
			// handler is attached.
			m_W3SVCForm.HasButtons = false;
			HelpId = "iis_overview";

			html += m_W3SVCForm;
					
			SetHtml( html );
		}

		#endregion

		internal class ConfigSingularToolbar : IEToolbar
		{	

			#region InitPage
			override protected void OnInit (EventArgs e) 
			{
				// Adds one toolbar entry, which links to the edit page under the "Configure" key.
				base.AddItem(_("MSGID_WVH_3763DA31"), "config_edit.aspx", "Configure");
			}
			#endregion
		}
	}
}
