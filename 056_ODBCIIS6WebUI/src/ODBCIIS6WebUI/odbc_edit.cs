/*
 * The page for editing an existing data source. The query value "datasource_info" is parsed into a
 * name and a backend type. On first load, the stored values are fetched from the backend and shown
 * in an Edit-mode `ODBCForm`. On "save", the form is mapped back and written to the backend, and
 * the page returns to the list.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

using LanmeFen.UI;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;
using Minonex.WVH;

namespace Minonex.Services.ODBC
{
	public class odbc_edit : ODBCOrgAdminPage
	{
		private ODBCForm m_ODBCForm;
		private string _dataSourceName,_dataSourceDriver,_siteName;

		protected override void ReadQueryString()
		{
			base.ReadQueryString();

			// Without "datasource_info", the name and driver stay null and the form gets no rows.
			if((Request["datasource_info"]) != null)
			{
				ODBCDataSource v = new ODBCDataSource(Request["datasource_info"]);
				_dataSourceName = v.DataSourceName;
				_dataSourceDriver = v.Driver;

				SiteInfo SiteInfo = Minonex.CP.Lib.Globals.WorkingSiteInfo();
				_siteName = SiteInfo.Site.Name;
				
				// Keeps the name and type in view state, where they survive postbacks as
				// `odbcdata`.
				odbcdata = new ODBCDataSource(_dataSourceName, _dataSourceDriver);
			}
		}
		
		protected ODBCDataSource odbcdata 
		{
			get{ return ViewState["datasource_info"] as ODBCDataSource;}
			set{ViewState["datasource_info"] = value;}
		}
		
		protected override void OnLoad(EventArgs e)
		{
			if (!IsPostBack)
			{
				EnsureChildControls();
				// `LoadForm` then overwrites `Driver` in this table with the display name.
				Hashtable htProperties = (Hashtable)VSCBackend.GetODBCDataSource(_dataSourceName, _dataSourceDriver);
				m_ODBCForm.LoadForm(htProperties);
			}
		}
		
		public override void RenderForm()
		{
			Html ParentHtml = new Html();

			m_ODBCForm = new ODBCForm();
			m_ODBCForm.Title = _("MSGID_WVH_20B58571");
			m_ODBCForm._dataSourceDriver = _dataSourceDriver;
			m_ODBCForm.Mode = LanmeFen.UI.FormTable.FormTableMode.Edit;
			m_ODBCForm.Command += new CommandEventHandler(Form_Action_Handler);
			if(m_ODBCForm._dataSourceDriver == ODBCDrivers.SQLDSNBackendName)
				m_ODBCForm.Help = new ContextHelp("iis_sql_edit_ds");
			else if(m_ODBCForm._dataSourceDriver == ODBCDrivers.AccessDSNBackendName)
				m_ODBCForm.Help = new ContextHelp("iis_access_edit_ds");

			ParentHtml += m_ODBCForm;
			SetHtml(ParentHtml);
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
					Response.Redirect("list.aspx");
					break;

				case "save":
					if (Page.IsValid)
					{
						try
						{
							ODBCDataSource odbcdataSource = m_ODBCForm.mapToODBCDataSource();
							// The name row is display-only in Edit mode, so the mapped name can be
							// empty or null. In that case the name from the query string
							// identifies the data source to update.
							if (((odbcdataSource.DataSourceName) == ("")) || (odbcdataSource.DataSourceName == null))
							{
								odbcdataSource.DataSourceName = _dataSourceName;
							}
							VSCBackend.SetODBCDataSource(EDictionary.Class2EDictionary(odbcdataSource));
							Response.Redirect("list.aspx");
						}
						catch (Exception exp)
						{
							this.SetErrorMessage(_("MSGID_WVH_300663A9"), exp);
						}
					}
					break;
			}
		}
	}
}
