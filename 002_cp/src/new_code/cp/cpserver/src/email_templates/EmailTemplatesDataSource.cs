/*
 * Supplies rows to the email template fliplist. GetData fetches the templates for the given search
 * from the current provisioning engine connection and copies them into a DataTable. The table's
 * column names match those the list binds to, and its default view is returned. When sub-resellers
 * are not enabled, the add_reseller and delete_reseller templates are left out.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using Minonex.WVH;

namespace Minonex.CP.email_templates
{
	public class EmailTemplatesDataSource : LanmeFen.DBDataSource
	{		
		
		/// <summary>
		/// The parameterless constructor leaves blnSubResellerEnabled false, so the reseller
		/// templates are filtered out.
		/// </summary>
		public EmailTemplatesDataSource()
		{ 
						
		}		
		public EmailTemplatesDataSource(bool subResellerEnabled)
		{ 		
			blnSubResellerEnabled = subResellerEnabled;
		}
		private bool blnSubResellerEnabled;
		protected override DataView GetData(LanmeFen.DataBase.SearchObject search)
		{
			IProvEngineConn pec = ConnectionManager.CurrentProvEngine();

			// Create an empty table with the correct columns
			DataTable dt = new DataTable("Fliplist Data Table");
			dt.Columns.Add(new DataColumn("id", typeof(Int32)));
			dt.Columns.Add(new DataColumn("templateid", typeof(Int32)));		
			dt.Columns.Add(new DataColumn("Name", typeof(string)));
			dt.Columns.Add(new DataColumn("DisplayName", typeof(string)));
			dt.Columns.Add(new DataColumn("description", typeof(string)));
			dt.Columns.Add(new DataColumn("type", typeof(string)));						

			// Loop through all the entries and copy all the info into the data
			EmailTemplateList EmailTemplateList = pec.GetEmailTemplates(search);
			EmailTemplateData[] items = EmailTemplateList.entries;			 
			// itemCount comes from the server's totalCount, not from the rows added below, so it
			// still counts templates that the filter removes.
			itemCount = (Int32)EmailTemplateList.totalCount;
			for(Int32 i=0; i<items.Length; i++)
			{
				EmailTemplateData item = items[i];
				if (blnSubResellerEnabled || (!blnSubResellerEnabled && item.Name !="add_reseller" && item.Name !="delete_reseller"))
				{
					// Configure the DataRow
					DataRow row = dt.NewRow();
					// id is the index into the fetched array, so filtered entries leave gaps. If
					// entry 1 is delete_reseller, the ids are 0, 2, 3.
					row["id"] = i;
					row["templateid"] = item.EmailTemplateID.ID;
				
					row["Name"] = item.Name;
					row["DisplayName"] = @_(item.DisplayName);
					row["description"] = @_(item.Description);
					row["type"] = item.Type;					
					// Add row to dataset
					dt.Rows.Add(row);
				}
			}	
		  
			// convert to dataview
			return dt.DefaultView;
		}
	}
}
