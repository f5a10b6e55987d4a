/*
 * Edits one application pool. RenderForm fetches the pool named by the "poolName" query value
 * through SCIBackend and shows its properties in an editable form. The save command reads the form
 * back, strips the pool id, checks MaxProcesses and writes the rest with
 * SetApplicationPoolProperties. Cancel and a successful save both return to listAppPools.aspx.
 */
using System;
using System.Collections;

using CommandEventArgs = System.Web.UI.WebControls.CommandEventArgs;
using CommandEventHandler = System.Web.UI.WebControls.CommandEventHandler;
using EventArgs = System.EventArgs;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.WVH;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.w3svc
{
	/// <summary> 
	///		W3SvcAppPoolsConfigure.
	/// </summary>
	public class W3SVCAppPoolsConfigure : W3SvcISPAdminPage
	{
		private W3SvcAppPoolsConfigureForm mW3SvcConfig;
		public W3SVCAppPoolsConfigure() : base()
		{
			mW3SvcConfig = null; 
		}

		//! Send a request to the backend and get the services information
		private void Page_Load(object sender, EventArgs e)
		{
			if (! this.Page.IsPostBack )
			{
				this.EnsureChildControls();				
			}
		} 
		
		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
				{
					this.Response.Redirect("listAppPools.aspx");
					break;
				}
		
				case "save":
				{					
					if (this.Page.IsValid)
					{	
						try
						{
							EDictionary poolProperties = new EDictionary(mW3SvcConfig.GetFormProperties());

               				Hashtable props = (Hashtable)poolProperties;

							String poolId = props["AppPoolId"].ToString();
							// AppPoolId is removed so only pool settings go in props; the id is
							// passed separately.
							props.Remove("AppPoolId");

							bool isError = false;

							try
							{    // the computation should be consistent with backend!
								// Example: "0" or "4000001" fail the range; "abc" makes Convert
								// throw and a missing key makes ToString throw, and the catch
								// below reports both with the same message.
								if (Convert.ToInt32(props["MaxProcesses"].ToString()) < 1
									|| Convert.ToInt32(props["MaxProcesses"]) > 4000000)
								{
									SetErrorMessage("Maximum number of worker processes should be between 1 and 4000000");									
									isError = true;
								}	
							}
							catch
							{
								SetErrorMessage("Maximum number of worker processes should be between 1 and 4000000");
								isError = true;
							}

							// Nothing is saved and the page stays put when the range check fails.
							if (isError == false)
							{
								SCIBackend.SetApplicationPoolProperties(poolId, props);

                                this.Response.Redirect("listAppPools.aspx");
							}
						}
						catch(Exception)
						{
							this.SetErrorMessage(_("MSGID_WVH_2BB5D73A"));
						}
					}
					break;
				}
			}
		}
		
		/***************************************************************************************
		 *	Render the application pool edit form
		 ***************************************************************************************/
		public override void RenderForm()
		{
			Html html = new Html();
			// The SCIBackend call below throws when the backend's Config is null, and it sits
			// outside any try, so that error leaves RenderForm.
			string poolId = Request.QueryString["poolName"];
			
			// Get application pool properties
			EDictionary poolProperties = SCIBackend.GetApplicationPoolProperties(poolId);
			Hashtable props = (Hashtable)poolProperties;
			mW3SvcConfig  = new W3SvcAppPoolsConfigureForm(poolId, props);

			mW3SvcConfig.Title = _("MSGID_WVH_183239F8");
			HelpId = "wvh_edit_application_pools";
			
			mW3SvcConfig.Mode = FormTableMode.Modify;

			// Form_Action_Handler receives both "save" and "cancel" from this form; other command
			// names are ignored.
			mW3SvcConfig.Command += new CommandEventHandler(Form_Action_Handler);
			html += mW3SvcConfig;

			SetHtml(html);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so Page_Load is attached to Load.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "W3SVCAppPoolsConfigure";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
