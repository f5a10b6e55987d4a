namespace Minonex.CP.ispadmin.services
{
	using System;
	using Minonex.CP.Lib;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using Table = LanmeFen.UI.HtmlStringTable;

	public class ServiceListForm : ISPAdminPage 
	{
		private ServicesList list;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// Trying to overview/edit a service?
				if (Request.QueryString["ServiceID"] != null)
				{
					ServiceKey ServiceID = new ServiceKey(Convert.ToInt32(Request.QueryString["ServiceID"]));
					DoOverviewEdit(ServiceID, "overview");
				}
				else
				{
					// ensure the class is loaded
					EnsureChildControls();
				}
			}
		}

		private void DoOverviewEdit(ServiceKey ServiceID, string action)
		{
			ServiceInfo info = null;
			try {
				info = ProvEngine.GetServiceInfo(ServiceID);
			} catch (Exception e) {
				SetSessionErrorMessage(_("MSGID_1164"), e); // failed to get service info.
				Response.Redirect("list.aspx");
			}

			Minonex.WVH.ServiceFrontendPlugin.IService service = Minonex.CP.services.ServiceManager.GetService(info.Service);
			if (service == null) {
				Session["NoConfigMessage"] = _("MSGID_521");
				Response.Redirect("list.aspx");
			}

			Globals.LoginLevelData["ServiceID"] = info.ServiceID.ID;

			switch (action)
			{
			case "overview" :
				Response.Redirect(service.OverviewPageURL);
				break;

			case "edit" :
				Response.Redirect(service.EditPageURL);
				break;
			}
		}

		protected void Action_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e) 
		{
			ServiceKey ServiceID = new ServiceKey(Convert.ToInt32(e.CommandArgument));

			switch (e.CommandName)
			{
			case "overview":
			case "edit" :
				DoOverviewEdit(ServiceID, e.CommandName);
				break;

			case "suspendresume?suspend":
				try
				{
					if (Login.role != LoginRole.ROOT)
					{
						throw new Exception(this._("MSGID_15CA2814")); //You dont have the permissions
					}
					ProvEngine.SuspendService(ServiceID);
					list.InvalidateCache();
				}
				catch(Exception exp)
				{
					SetErrorMessage(_("MSGID_961"), exp);
				}
				break;

			case "suspendresume?resume":
				try
				{
					if (Login.role != LoginRole.ROOT)
					{
						throw new Exception(this._("MSGID_15CA2814")); //You dont have the permissions
					}
					ProvEngine.ResumeService(ServiceID);
					list.InvalidateCache();
				}
				catch(Exception exp)
				{
					SetErrorMessage(_("MSGID_1184"), exp);
				}
				break;
			}
		}

		private Table RenderMessage (string msg)
		{
			Table msgTab = new Table();
			msgTab.body_cell_class = "class=error";
			msgTab.Title = _("MSGID_737");    // 	Message
			msgTab.AddRow(msg);
			return msgTab;
		}

		public override void RenderForm()
		{
			// Create our html
			Html h = new Html();

			string noconfigMsg = Session["NoConfigMessage"] as string;

			if (noconfigMsg != null)
			{
				h += RenderMessage(noconfigMsg);
				h += HtmlUtil.Br();
				Session.Remove("NoConfigMessage");
			}

			// only Root and SDP Mgr get the full list
			if (Login.role == LoginRole.ROOT || Login.role == LoginRole.SDPMGR)
			{
				bool enableSuspendResume = false;
				// enable suspend and resume only for Root.
				if (Login.role == LoginRole.ROOT)
				{
					enableSuspendResume = true;
				}
				list = new ServicesList(enableSuspendResume);
				list.DataSource = new ServiceListData();
				list.Command += new System.Web.UI.WebControls.CommandEventHandler(Action_Command);
				HelpId = "service_list";
				h += list;
			}
			else // for the rest show a message
			{
				FormTable t = new FormTable();
				t.HasButtons = false;
				TextBoxRow r = new TextBoxRow("ID", _("MSGID_779"));   // Service
				t.Rows.Add(r);
				h += t;
			}

			// set the html
			SetHtml(h);
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
