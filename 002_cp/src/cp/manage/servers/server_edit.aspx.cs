namespace Minonex.CP.ispadmin.sdpmgmt
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Minonex.CP.Lib;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;

	public class server_edit : ISPAdminPage
	{
		private SystemServerForm server_form;
		private SystemServerData server;

		private SystemServerData ServerInfo
		{
			get
			{
				if (null == server)
				{
					int serverID = System.Convert.ToInt32(Request.QueryString["id"]);
					server = ConnectionManager.CurrentProvEngine().GetSystemServer(new SystemServerKey(serverID));
				}
				return server;
			}
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// ensure the class is loaded
				EnsureChildControls();
				server_form.LoadForm(this.ServerInfo);
				AddToCache("orig_systemserverdata", ServerInfo);
			}
			base.OnLoad(e);
		}

		private void FormTable_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
					// user canceled, redirect to server list page
					Response.Redirect("server_list.aspx");
					break;

				case "save":
					// user clicked save button, so save it now
					if (Page.IsValid)
					{
						this.UpdateServer();
					}
					break;
			}
		}

		private void UpdateServer()
		{
			// get the information that was loaded earlier from the cache
			SystemServerData serverData = (SystemServerData) GetFromCache("orig_systemserverdata");

			// set the data for the server object
			SystemServerData serverInfo = server_form.GetData(serverData);
			serverInfo.SystemServerID = new SystemServerKey(System.Convert.ToInt32(Request.QueryString["id"]));

			try
			{
				IProvEngineConn ipec = ConnectionManager.CurrentProvEngine();
				ipec.SetSystemServerData(serverInfo);

				// redirect back to the detail page
				Response.Redirect("server_detail.aspx?id=" + serverInfo.SystemServerID.ID.ToString());
			}
			catch (Exception exp)
			{
				SetErrorMessage(_("MSGID_664"), exp);
			}

		}

		public override void RenderForm()
		{
			// Create our html
			Html h = new Html();

			SetDiveInToolbar(new SingularToolbar(ServerInfo));

			server_form = new SystemServerForm();

			server_form.Mode = FormTableMode.EDIT;

			HelpId = "edit_systemserver";
			server_form.Command += new CommandEventHandler(FormTable_Command);

			// Add the form table to our html
			h += server_form;

			// Set the html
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
