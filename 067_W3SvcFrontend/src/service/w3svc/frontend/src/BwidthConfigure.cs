/*
 * Page for viewing and changing the bandwidth collection interval. RenderForm builds a
 * BWidthConfigureForm, read-only or editable according to the "mode" query value. Page_Load fills
 * it on first load from the "value" query value. OnClick sends a valid positive interval to the
 * server and redirects back in overview mode, carrying the new value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Minonex.CP.ispadmin;

using Minonex.CP.ispadmin.usage;

using LanmeFen;
using LanmeFen.UI;
using FormTable = LanmeFen.UI.FormTable.FormTable;

using Minonex.WVH;
using Minonex.Services.w3svc;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// Summary description for BwidthConfigure.
	/// </summary>
	public class bwidthConfigure : ServicePage	
	{
		private BWidthConfigureForm m_bandwidth;
		/// <summary>
		/// Shown when the request has no "value" query parameter.
		/// </summary>
		private int BWtimeInterval = 3;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				LocalLog.Log(_("MSGID_WVH_2250B33F"));
	
				EnsureChildControls();

				if (Request.QueryString["value"] != null)
					BWtimeInterval = int.Parse(Request.QueryString["value"]);

				// LoadData needs the form that RenderForm assigns to m_bandwidth;
				// EnsureChildControls is called first so the child controls exist.
				m_bandwidth.LoadData(BWtimeInterval);
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
		
			string mode = Request.QueryString["mode"];

			m_bandwidth = new BWidthConfigureForm(); 

			// Any mode other than exactly "overview", including none, gives the editable form with
			// its submit button.
			if (mode == "overview")
			{
				m_bandwidth.Mode = LanmeFen.UI.FormTable.FormTableMode.ReadOnly;
				m_bandwidth.HasButtons = false;
			}
			else
			{
				m_bandwidth.Mode = LanmeFen.UI.FormTable.FormTableMode.Modify;
			}

			m_bandwidth.Title = _("MSGID_WVH_5EEFCB3");
			HelpId = "wvh_IIS_bandwidth_collection";
			
			m_bandwidth.Command += new CommandEventHandler(OnClick);

			html += m_bandwidth;
			html += HtmlUtil.Br();


			SetHtml(html);
		}
	
		private void OnClick(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "submit":
				{
					try
					{
						if (Page.IsValid)
						{
							int timeInterval = m_bandwidth.GetTimeInterval();
							// Zero or negative values are rejected with the same message as
							// unparseable input.
							if (timeInterval > 0)
							{
								object [] _args = new object[1];
								_args[0] = timeInterval;
								ServiceComponentKey key = new ServiceComponentKey(
									CommonDefinitions.ComponentName,
									CommonDefinitions.ComponentVersion,
									ServiceInfo.Name, ServiceInfo.Service.Version);
								ProvEngine.InvokeSvcMethodOnServer(null, key,
									"UpdateBWTimeInterval", _args);

								BWtimeInterval = timeInterval;

								// The new interval travels in the query string, e.g. 6 gives
								// "bwidthConfigure.aspx?mode=overview&value=6", which Page_Load
								// parses into the read-only form.
								Response.Redirect(
									"bwidthConfigure.aspx?mode=overview&value=" +
									BWtimeInterval);
							}
							else
							{
								SetErrorMessage(_("MSGID_WVH_296B1B85"));
							}
						}
					}
					catch (FormatException)
					{
						SetErrorMessage(_("MSGID_WVH_296B1B85"));
					}
					catch (SDPException)
					{
						// SDPException is caught before the general Exception handler so it gets
						// its own message.
						SetErrorMessage(_("MSGID_WVH_3B407365"));
					}
					catch (Exception)
					{
						SetErrorMessage(_("MSGID_WVH_47CC951"));
					}
					break;
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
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
