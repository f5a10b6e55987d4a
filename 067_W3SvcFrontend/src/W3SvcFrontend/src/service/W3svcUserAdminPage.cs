/*
 * Gives user-level IIS pages one lazily created W3SvcVSCUBackend per page instance.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.useradmin;
using LanmeFen.WVH;

using HiddenRow = LanmeFen.UI.FormTable.HiddenRow;
using SubtitleRow = LanmeFen.UI.FormTable.SubtitleRow;
using TextBoxRow = LanmeFen.UI.FormTable.TextBoxRow;

namespace Minonex.Services.w3svc
{
	//! Manage services under a user	
	public class W3svcUserAdminPage : VirtualServiceComponentUserPage
	{
		private W3SvcVSCUBackend _VSCUBackend;
		protected virtual W3SvcVSCUBackend VSCUBackend
		{
			get
			{
				if (_VSCUBackend == null)
				{
					_VSCUBackend = new W3SvcVSCUBackend();
				}
				// Re-checked on every access: the backend stays cached even when this throws, and
				// each later read throws again while Config stays null.
				if (_VSCUBackend.Config == null)
				{
					throw new Exception(""+"The service is currently disabled. Please contact your Administrator" + 
						" for enabling.");
				}
				return _VSCUBackend;
			}
		}
	}
}
