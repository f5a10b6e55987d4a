namespace Minonex.CP.ispadmin.appliance
{
    using System;
    using Minonex.CP.Lib;
    using LanmeFen;
    using LanmeFen.Backend;
    using LanmeFen.UI;
    using LanmeFen.UI.Fliplist;
    using Minonex.WVH;
    using Minonex.Win32;
    using Microsoft.Win32;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;


    /// <summary>
    /// Intrerface to add namebased IP
    /// </summary>
    public class namebased_ip : ISPAdminPage
	{

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{

			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		/// 
		private void InitializeComponent()
		{

			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Page load function
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack) 
			{
				// Builds the controls through RenderForm on first load, so the list and its data
				// source exist.
				EnsureChildControls();
			}
		}

		/// <summary>
		/// Render the form
		/// </summary>
		public override void RenderForm()
		{
            LanmeFen.UI.Html body = new LanmeFen.UI.Html();
            IPList ipList = new IPList();
            // The data source reads the registry each time the list loads its data.
            ipList.DataSource = new IPsList();
            ipList.GlobalActions.Add(new ToolbarLink(_("MSGID_69"), "add_namebasedip.aspx"));
            HelpId = "appliance_ip_address";
            ipList.Command += new CommandEventHandler(List_Action_Handler);           
            body += ipList;
            SetHtml(body);
		}

        /// <summary>
        /// Handles the action performed on the server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void List_Action_Handler(object sender, CommandEventArgs e)
        {

            // The command argument is the value of the "ip" column, because the actions column is
            // keyed on "ip".
            string IP = (string)e.CommandArgument;
            switch (e.CommandName)
            {
                case "remove":
                    // Compares exact strings with the "ServerIP" value; a match blocks removal and
                    // shows an error.
                    if (CheckIfServerIP(IP))
                    {
                        SetErrorMessage("Cannot delete Server IP");
                        break;
                    }
                    try
                    {
                        RemoveIPFromList(IP);
                        // Reached only when the removal throws nothing.
                        Response.Redirect("list_namebasedip.aspx");
                    }
                    catch (Exception ex)
                    {
                        string msg = _("MSGID_1A87AB7C") + ex.Message;
                        SetErrorMessage(msg);
                    }
                    break;
            }
        }


        private void RemoveIPFromList(string IP)
        {
            RegistryKey ResellerKey;
            string IPs, newIPs = "";
            // Opened writable because the value is rewritten below.
            ResellerKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\Webppliance\\", true);
            IPs = (string)ResellerKey.GetValue("NamebasedIP");
            // Empty entries are not removed here. An empty value yields one empty entry, which
            // matches no IP and leaves newIPs as "".
            string[] IParray = IPs.Split(new char[] { ',' });
            foreach (string ip in IParray)
            {
                string[] temp = ip.Split(new char[] { ':' });
                // Every entry whose IP matches is handled, so a duplicated IP is processed once
                // per occurrence.
                if (temp[0] == IP)
                {
                    if (temp[1] == "0")
                    {
                        ServerManager.DeleteNetInterface(IP);
                    }
                    else throw (new Exception("IP already in use"));
                }
                else
                {
                    if (newIPs == "")
                    {
                        newIPs += ip;
                    }
                    else newIPs = newIPs + "," + ip;
                }
            }
            // Written only after the whole loop, so a throw inside it leaves the stored value as
            // it was.
            ResellerKey.SetValue("NamebasedIP", newIPs);
            ResellerKey.Close();
        }

        private bool CheckIfServerIP(string IP)
        {
            RegistryKey TestRegKey;
            TestRegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\Webppliance\\", false);

            // If the value is missing, the cast gives null, which never equals a non-null IP, so
            // the method returns false.
            if ((string)TestRegKey.GetValue("ServerIP") == IP)
            {
                return (true);
            }

            return false;
        }

    }

	    public class IPList : Fliplist
    {
        protected override void OnInit(System.EventArgs e)
        {

            ID = "namebasedip";
            Title = _("MSGID_2CC0AA26");


            AddColumn("ip",_("MSGID_669") , false,false,false);
            AddColumn("usagecount", _("MSGID_121611F7"), false, false, false);
            // Keying the actions column on "ip" makes each remove command carry that row's IP.
            ActionsColumn Action = new ActionsColumn("ip", _("MSGID_892"));

            Action.Actions += new LanmeFen.UI.Fliplist.Action(ActionType.Remove, false);

            // Forwards row actions to the list's own Command event, which the page handles in
            // List_Action_Handler.
            Action.Command += new CommandEventHandler(this.ParentCommandHandler);
            Action.ItemStyle.Width = new Unit(120, UnitType.Pixel);             

            AddColumn(Action);         

        }
    }


    /// <summary>
    /// Class to display details of the IP that is in use
    /// </summary>
    public class IPsList : DBDataSource
    {
        /// <summary>
        /// The search argument is not used; every stored entry is returned.
        /// </summary>
        protected override System.Data.DataView GetData(LanmeFen.DataBase.SearchObject search)
        {
            RegistryKey ResellerKey;
            string IPs;

            ResellerKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Minonex\\Webppliance\\", true);
            IPs = (string)ResellerKey.GetValue("NamebasedIP");
            ResellerKey.Close();

            DataTable dt = new DataTable("Fliplist Data Table");
            dt.Columns.Add(new DataColumn("ip", typeof(string)));
            dt.Columns.Add(new DataColumn("usagecount", typeof(int)));
            // RemoveEmptyEntries makes an empty value or a trailing comma produce no rows.
            string[] range = IPs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string ip in range)
            {

                string[] temp = ip.Split(new char[] { ':' });
                DataRow newrow = dt.NewRow();
                newrow["ip"] = temp[0];
                newrow["usagecount"] = temp[1];
                dt.Rows.Add(newrow);

            }
           
            // itemCount equals the number of parsed entries, which is the row count of the table.
            this.itemCount = range.Length;
            return (dt.DefaultView);
        }

        
    }


}
