/*
 * Shows a read-only summary of one scope. OnInit declares the form rows, and LoadForm fills them
 * by key. LoadForm looks up the scope by id through the provisioning engine, formats its subnet
 * mask and address range, and computes capacity and availability. It also stores the scope name in
 * the login-level data. scope_IPs calls LoadForm from InitializePageData.
 */
using System;
using System.Net;
using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen.UI.FormTable;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.ip_manager
{
	/// <summary>
	/// Summary description for ScopeSummaryTable.
	/// </summary>
	public class ScopeSummaryTable : FormTable
	{		
		private int scopeid;
		protected override void OnInit(EventArgs e)
		{
			// Each row key here has to match a key added to addData in LoadForm so that
			// SetFormProperties can fill it.
			Title = _("MSGID_269");
			Rows.Add( new TextBoxRow("name",_("MSGID_1035")) );
			Rows.Add( new TextBoxRow("description",_("MSGID_535")) );
			Rows.Add( new TextBoxRow("subnet",_("MSGID_785")) );
			Rows.Add( new TextBoxRow("iprange",_("MSGID_490")) );
			Rows.Add( new SubtitleRow(_("MSGID_109")) );
			Rows.Add( new TextBoxRow("capacity",_("MSGID_680")) );
			Rows.Add( new TextBoxRow("available",_("MSGID_127")) );
			Rows.Add( new TextBoxRow("inuse",_("MSGID_825")) );
			Rows.Add( new TextBoxRow("reserved",_("MSGID_445")) );
		}

		public ScopeSummaryTable( int scopeid )
		{		
			this.scopeid = scopeid;
		}
		
		public void LoadForm()
		{
			System.Collections.SortedList

			addData = new System.Collections.SortedList();
			ScopeInfo[] sinfo = null;
				

            SearchObject search = new SearchObject();
            // The search filters on a single scope id.
            search.AddComparison("id", scopeid.ToString());            

			ScopeInfoList slist;	
			try		
			{
				IProvEngineConn provEngine = ConnectionManager.CurrentProvEngine();
				slist = provEngine.GetScopeInfoList(search,false);
				sinfo = slist.list;
			}
			catch(Exception excp)
			{
				// An engine failure is rethrown as GetScopeInfoListFailedException, so no partial
				// form is loaded.
				throw new GetScopeInfoListFailedException(excp);
			}			
		
			// Only the first returned scope is used.
			ScopeInfo sinfoObj = sinfo[0];
			addData.Add("name", sinfoObj.scope.Name);
			addData.Add("description", sinfoObj.scope.Description);
            // The scope name is stored in the login-level data as well as being shown.
            Globals.LoginLevelData["ScopeName"] = sinfoObj.scope.Name;
			System.Net.IPAddress startIp = new IPAddress(sinfoObj.scope.StartIP);
			System.Net.IPAddress endIp = new IPAddress(sinfoObj.scope.EndIP);
			System.Net.IPAddress subnetMask = new IPAddress(sinfoObj.scope.SubnetMask);
			addData.Add("subnet",subnetMask.ToString());
			addData.Add("iprange", startIp.ToString()+" - "+endIp.ToString());
			addData.Add("capacity", 1+(IPConvert.DBToRealOrder(sinfoObj.scope.EndIP)-IPConvert.DBToRealOrder(sinfoObj.scope.StartIP)));
			// Available is the total minus used minus reserved. For example, 100 − 30 − 5 = 65.
			addData.Add("available", sinfoObj.scope.TotalIPAddresses-sinfoObj.scope.IPAddressesUsed-sinfoObj.scope.ReservedIPAddresses);
			addData.Add("inuse", sinfoObj.scope.IPAddressesUsed);
			addData.Add("reserved", sinfoObj.scope.ReservedIPAddresses);
			SetFormProperties(addData);
		}
	}
}
