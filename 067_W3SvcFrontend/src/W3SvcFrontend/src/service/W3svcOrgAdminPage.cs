/*
 * Gives organization-level IIS pages one lazily created W3SvcVSCBackend per page instance,
 * refusing access while its Config is null.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.siteadmin;

using LanmeFen.UI;
using LanmeFen.WVH;

using FormTable = LanmeFen.UI.FormTable.FormTable;
using TextBoxRow = LanmeFen.UI.FormTable.TextBoxRow;
using HiddenRow = LanmeFen.UI.FormTable.HiddenRow;

using Minonex.CP;

namespace Minonex.Services.w3svc
{
	//! Manage services under an organization	
	public class W3svcOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private W3SvcVSCBackend _VSCBackend;
		protected virtual W3SvcVSCBackend VSCBackend
		{
			get
			{
				if (_VSCBackend == null)
				{
					_VSCBackend = new W3SvcVSCBackend();
				}
				// Checked on every access, not just at creation, so the cached backend keeps
				// throwing until Config is set.
				if (_VSCBackend.Config == null)
				{
					throw new Exception("The service is currently disabled. Please contact your Administrator" + 
						" for enabling.");
				}
				return _VSCBackend;
			}
		}
	}
}
