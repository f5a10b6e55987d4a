/*
 * Edits the log rotation settings of the selected site configuration. On the first request OnLoad
 * reads the current schedule and file size from the backend and keeps them as strings in view
 * state. RenderForm builds an editable form seeded with those values and adds a toolbar linking to
 * viewlogs.aspx. Save checks the LogFile value, then SetLogSchedule turns the LogRotate choice
 * into a backend call before redirecting to config_overview.aspx; cancel redirects there directly.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.WVH;
using Lib = LanmeFen;

namespace Minonex.Services.w3svc
{
	public class w3svc_managelogs : W3svcOrgAdminPage
	{
		private ManageLogForm managelogform;
        protected String LogFilePeriod
		{
			get
			{
				return ViewState[ "LogFilePeriod" ] as string;
			}
			set
			{
				ViewState[ "LogFilePeriod" ]  = value;
			}
		}
	    protected String FileSize
		{
			get
			{
				return ViewState[ "FileSize" ] as string;
			}
			set
			{
				ViewState[ "FileSize" ]  = value;
			}
		}
		protected override void OnLoad( EventArgs e )
        {
			base.OnLoad( e );
			// The backend is read only on the first request; postbacks reuse the view state
			// copies.
			if( !IsPostBack )
			{
				LogFilePeriod = VSCBackend.GetLogSchedule(VSCBackend.Config.Index).ToString();
				FileSize = VSCBackend.GetLogFileSize(VSCBackend.Config.Index).ToString();
			}
		}

		public override void RenderForm()
		{
			SetDiveInToolbar(new LogScheduleSingularToolbar());

			Html html = new Html();

			managelogform = new ManageLogForm( Convert.ToInt32(LogFilePeriod), Convert.ToInt32(FileSize) );
			managelogform.Title = _("MSGID_WVH_14D968E0");
			managelogform.HasButtons = true;
			managelogform.Mode = Lib.UI.FormTable.FormTableMode.editable;
			HelpId = "wvh_managing_web_log_rotation";
			managelogform.Command += new CommandEventHandler(this.Form_Action_Handler);
			html+=managelogform;
			
			SetHtml( html );
		}
		#region LogScheduleSingularToolbar Class
		internal class LogScheduleSingularToolbar : IEToolbar
		{
			protected override void OnInit(EventArgs e)
			{
				AddItem( _("MSGID_WVH_2628A479"), "viewlogs.aspx", "ViewLogs" );
			}
		}
		#endregion
		private void Form_Action_Handler( object sender, CommandEventArgs e )
		{
			switch( e.CommandName )
			{
				case "cancel":
					Response.Redirect( "config_overview.aspx" );
					break;
				case "save":
					try	
					{
						if ( Page.IsValid )
						{
							Hashtable _ht =  (Hashtable)managelogform.GetFormProperties();
							// The entered LogFile value must parse as an integer from 0 to 4000
							// inclusive. For example 4001, or text such as "abc", throws, and the
							// catch below shows the formatted error instead of saving.
							int _numvalue = Convert.ToInt32( _ht["LogFile"].ToString() );
							if ((_numvalue >=0) && (_numvalue <= 4000 ))
							{ 
								SetLogSchedule( _ht );
								Response.Redirect( "config_overview.aspx" );
							}
							else throw new Exception( _("MSGID_WVH_4C40851") );
						}
					}
					catch ( Exception err )
					{
						this.SetErrorMessage(string.Format(_("MSGID_WVH_901F466"), LanmeFen.UI.I18N.Helper.GetLocalizedMessage(err))+err.Message);	
					}
					break;
				default:
					break;
			}
		} 
		private void SetLogSchedule(Hashtable ht)
		{
			int newvalue = Convert.ToInt32( ht["LogFile"] );
			int schedule = Convert.ToInt32( ht["LogRotate"] );
            int index = VSCBackend.Config.Index;
			// Maps the form's LogRotate choice to the backend's schedule code. Choice 0 sends code
			// 4, choices 1 to 3 pass through unchanged, and choices 4 and 5 both send code 0, with
			// 4 sending -1 in place of the entered value. Any other choice makes no backend call.
			switch(schedule.ToString() )
			{
				case "0":
					VSCBackend.SetLogSchedule(index, 4, newvalue );
					break;
				case "1":
					VSCBackend.SetLogSchedule(index, 1, newvalue );
					break;
				case "2":
					VSCBackend.SetLogSchedule(index, 2, newvalue );
					break;
				case "3":
					VSCBackend.SetLogSchedule(index, 3, newvalue );
					break;
				case "4":
					VSCBackend.SetLogSchedule(index, 0, -1 );
					break;
				case "5":
					VSCBackend.SetLogSchedule(index, 0, newvalue );
					break;
			}
		}

	}
}
