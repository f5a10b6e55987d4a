/*
 * Supplies the services page of the organization plan wizard: Initialize sets its localized title
 * and description, and the two overrides turn each offered bundle into the text the base page
 * shows, a localized display name and a version string, both read from the bundle's Service.
 */
using System;
using System.Collections;

using Minonex;
using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.TreeWizard;
using LanmeFen.UI.FormTable;
using Minonex.CP.common.widgets.plans;

namespace Minonex.CP.ispadmin.site_plans
{
	/// <summary>
	/// Wizard page for choosing the services of an organization plan.
	/// </summary>
	public class SelectServicesPage : BaseTemplateSelectServicesPage
	{
		public SelectServicesPage(string id, TreeNode t, Hashtable data)
			: base(id, t, data)
		{
		}

		public override void Initialize(Hashtable initData)
		{
			this.Title = this._("MSGID_708");
			this.Description = this._("MSGID_612");
		}

		protected override void PrepareForm(FormTable Form)
		{
			base.PrepareForm(Form);
		}

		protected override string ServiceDisplayName(ComponentBundle serviceInfo)
		{
			// Bundles reaching this page are treated as ServiceInfo.
			ServiceInfo info = serviceInfo as ServiceInfo;
			return this._(info.Service.DisplayName);
		}

		protected override string ServiceVersion(ComponentBundle serviceInfo)
		{
			ServiceInfo info = serviceInfo as ServiceInfo;
			return info.Service.Version;
		}
	}
}
