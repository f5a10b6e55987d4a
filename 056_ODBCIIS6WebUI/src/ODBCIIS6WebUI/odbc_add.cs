/*
 * The page for adding a data source. The query value "type" picks the backend name. `RenderForm`
 * builds an Add-mode `ODBCForm` for that type, and the first load fills in defaults. Pressing
 * "add" with a valid page maps the fields, sends them to the backend and returns to the list.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.WVH;
using LanmeFen.UI.I18N;
using Html = LanmeFen.UI.Html;
using I18N = LanmeFen.UI.I18N;
using Minonex.WVH;

namespace Minonex.Services.ODBC
{
	public class odbc_add : ODBCOrgAdminPage
	{
		private ODBCForm m_ODBCForm;
		private string _dataSourceDriver;

		protected override void ReadQueryString()
		{
			base.ReadQueryString();
			// Without "type", `_dataSourceDriver` stays null and the form gets no rows.
			if ((Request["type"]) != null)
				_dataSourceDriver = Request["type"];
		}
				
		protected override void OnLoad(EventArgs e)
		{
			if (!IsPostBack)
			{
				// `m_ODBCForm` is only assigned in `RenderForm`, so child controls must exist
				// before `LoadForm` is called.
				EnsureChildControls();
				m_ODBCForm.LoadForm();
			}
		}

		public override void RenderForm()
		{
			Html ParentHtml = new Html();

			m_ODBCForm = new ODBCForm();
			m_ODBCForm._dataSourceDriver = _dataSourceDriver;
			m_ODBCForm.Title = _("MSGID_WVH_8403D56");
			m_ODBCForm.Mode = LanmeFen.UI.FormTable.FormTableMode.Add;
			m_ODBCForm.Command += new CommandEventHandler(Form_Action_Handler);
			if(m_ODBCForm._dataSourceDriver == ODBCDrivers.SQLDSNBackendName)
				this.HelpId = "iis_sql_edit_ds";
			else if(m_ODBCForm._dataSourceDriver == ODBCDrivers.AccessDSNBackendName)
				this.HelpId = "iis_access_edit_ds";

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

				case "add":
					// `Page.IsValid` includes the range validators on the `PageTimeout` and
					// `MaxScanRows` rows.
					if(Page.IsValid)
						CreateNewDataSource();
					break;
			}
		}
		
		private void CreateNewDataSource()
		{
			try
			{
				ODBCDataSource odbcdataSource = m_ODBCForm.mapToODBCDataSource();
				
				VSCBackend.AddODBCDataSource(EDictionary.Class2EDictionary(odbcdataSource));
				
				Response.Redirect("list.aspx");
			}
			catch(Exception exp)
			{
				// On failure, the page stays on the form and shows a localized prefix, a colon,
				// and the exception's localized message.
				SetErrorMessage(_("MSGID_WVH_161597FC")+":"+ I18N.Helper.GetLocalizedMessage(exp));
			}
		}
	}
}
