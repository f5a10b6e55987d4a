/*
 * Adds a range of IP addresses to an existing scope. ScopeBasePage reads scopeid, calls
 * RenderCanvas during RenderForm, and calls InitializePageData on the first non-postback load
 * unless rendering failed. The add command hands the entered range to the provisioning engine as
 * an asynchronous job and opens its status page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex;
using LanmeFen;
using LanmeFen.Web;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.ip_manager
{
	/// <summary>
	/// Summary description for addIPAddress.
	/// </summary>
	public class addIPAddress : ScopeBasePage
	{
		/// <summary>
		/// Created in RenderCanvas and filled in InitializePageData, so it exists only after
		/// rendering has run.
		/// </summary>
		private AddIPForm addIPForm;

		protected override void InitializePageData ()
		{	
			addIPForm.LoadForm(ScopeInfo);
		}
		
		protected override void RenderCanvas() 
		{
			// Throwing here makes ScopeBasePage record the error, which stops InitializePageData
			// from loading the form.
			if (!Globals.IsSystems)
				throw new InternalErrorException(_("MSGID_538"));
			
			ScopeInfo scopeInfo = this.ScopeInfo;
			addIPForm = new AddIPForm();
			this.HelpId = "add_IPAddress";

			// Read-only when the scope is already full. If end minus start in converted order is
			// 9, the range holds 1 + 9 = 10 addresses, and a TotalIPAddresses of 10 blocks further
			// adds.
			if (scopeInfo.scope.TotalIPAddresses == (1 + (IPConvert.RealToDBOrder(scopeInfo.scope.EndIP) - IPConvert.RealToDBOrder(scopeInfo.scope.StartIP))))
				addIPForm.Mode = FormTableMode.ReadOnly;
			else 
				addIPForm.Mode = FormTableMode.Add;

			addIPForm.Command += new CommandEventHandler(this.FormTable_Command);
			Html html = new Html();

			html	+= addIPForm;
			this.SetHtml(html);
		}

		private void FormTable_Command(object sender, CommandEventArgs e) 
		{
			switch(e.CommandName) 
			{
				case "add":
					// Adds only when every validator on the page passes.
					if (this.Page.IsValid)
						CreateNewIPs();
					break;
				case "cancel":
					Response.Redirect("scope_IPs.aspx?scopeid=" + this.scopeid);
					break;
			}
		}

		/// <summary>
		/// This function is used to add New IPs
		/// </summary>
		private void CreateNewIPs()
		{
			try
			{
				IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
				ScopeData	scopeData = new ScopeData();
				scopeData = addIPForm.GetData();
				// The scope key comes from the form data, not from the scopeid field.
				string asyncOpId = conn.AsyncAddIPs(new ScopeKey(scopeData.ID), scopeData.StartIPAddress, scopeData.EndIPAddress);
				ISPAdminGlobals.RedirectToAsyncStatusPage(asyncOpId, "scope_list.aspx");
			}
			catch(Exception ex)
			{
				// On failure the error is shown and the page stays on the form.
				this.SetErrorMessage(_("MSGID_1021"),ex);
				return;
			}
		}
	}
}
