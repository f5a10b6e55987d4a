namespace Minonex.CP.ispadmin.sdpmgmt
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using LanmeFen;
	using Minonex.CP.Lib;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;

	public class server_detail : ISPAdminPage
	{
		private SystemServerData server;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// ensure the class is loaded
			EnsureChildControls();

			Globals.LoginLevelData["SDPServerName"] = server.Name;
		}

		public override void RenderForm()
		{
			// get the server id from the query string
			int serverID = Convert.ToInt32(Request.QueryString["id"]);

			// Create our html
			Html h = new Html();


			server = ConnectionManager.CurrentProvEngine().GetSystemServer(new SystemServerKey(serverID));

			SetDiveInToolbar(new SingularToolbar(server));

			SystemServerForm ssf = new SystemServerForm();
			ssf.Mode = FormTableMode.VIEW;

			HelpId = "system_server_overview";

			ssf.HasButtons = false;

			// Add the form table to our html
			h += ssf;

			// Add plugins fliplist to our html
			h += HtmlUtil.Br();
			SystemServerPluginFliplist sspflv = new SystemServerPluginFliplist();
			sspflv.DataSource = new SystemServerPluginDataSource(ConnectionManager.CurrentProvEngine().GetSystemServerPluginList(new SystemServerKey(serverID)));
			h += sspflv;

			// Set the html
			SetHtml(h);

			EnsureChildControls();
			ssf.LoadForm(server);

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

	internal class SystemServerPluginDataSource : DataSource
	{
		private SystemServerPluginData[] plugins;

		public SystemServerPluginDataSource(SystemServerPluginData[] plugins)
		{
			this.plugins = plugins;
		}

		protected override DataView GetData()
		{
			DataTable dt = new DataTable("Fliplist Data Table");
			dt.Columns.Add(new DataColumn("name", typeof(System.String)));
			dt.Columns.Add(new DataColumn("displayname", typeof(System.String)));
			dt.Columns.Add(new DataColumn("version", typeof(System.String)));


			if (plugins != null)
			{
				foreach (SystemServerPluginData ssp in plugins)
				{
					DataRow row = dt.NewRow();

					row["name"] = ssp.Name;
					row["displayname"] = ssp.DisplayName;
					row["version"] = ssp.DisplayVersion;
					dt.Rows.Add(row);
				}
			}

			return dt.DefaultView;
		}

	}

	internal class SystemServerPluginFliplist : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			ID = "systemserverpluginlist";
			this.Title = _("MSGID_225");	// Primary Plugins

			AddColumn("displayname", _("MSGID_1035"), true, false, false);	// Name
			AddColumn("version", _("MSGID_537"), true, false, false);		// Version

			SortField = "displayname";
			ShowAlwaysAllItems = true;
		}
	}
}
