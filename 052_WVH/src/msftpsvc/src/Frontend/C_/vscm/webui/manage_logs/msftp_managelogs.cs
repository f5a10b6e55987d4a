/*
 * Shows and saves the FTP site's log schedule and log file size. RenderForm reads the current
 * schedule value and file size for the site's configured index from VSCBackend and passes both to
 * a new ManageLogForm. The form's Save and Cancel commands come back to Form_Action_Handler. On
 * save the size is range-checked, then SetLogSchedule maps the form's rotation choice to a backend
 * schedule value and writes it, and the browser returns to overview.aspx. A failure during save
 * keeps the user on this page with a localized error message.
 */
using System;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;



namespace Minonex.Services.msftpsvc
{

	/// <summary>
	/// Summary description for Manage Logs.
	/// </summary>
	public class msftp_managelogs : MsFtpsvcOrgAdminPage
	{
          #region Declarations   
           /// <summary>
           /// Created in RenderForm; Form_Action_Handler reads the submitted values back from it.
           /// </summary>
           private ManageLogForm managelogform;

            /// <summary>
            /// Toolbar shown above the form, with one entry that links to viewlogs.aspx.
            /// </summary>
            public class LogScheduleSingularToolbar : IEToolbar
            {
                protected override void OnInit(EventArgs e)
                {
                    AddItem (_("MSGID_WVH_2628A479"),"viewlogs.aspx","ViewLogs");
                }
            }
          #endregion 


          
         #region Methods 

            private void Page_Load(object sender, System.EventArgs e)
            {
                // Builds the child controls on the first request; the form's starting values come
                // from RenderForm, not from here.
                if ( !Page.IsPostBack ) {
                    this.EnsureChildControls(); 
                }
            }

            public override void RenderForm()
            {
                base.SetDiveInToolbar (new LogScheduleSingularToolbar());
                int dayOfWeek = 0;
                int logfilesize = 0;
                // Both values are read for the current site's index and become the form's initial
                // values through its constructor.
                dayOfWeek = VSCBackend.GetLogSchedule(VSCBackend.Config.Index);
                logfilesize = VSCBackend.GetLogFileSize(VSCBackend.Config.Index);

                LanmeFen.UI.Html html = new LanmeFen.UI.Html();

                managelogform = new ManageLogForm (dayOfWeek,logfilesize);
                managelogform.Title = _("MSGID_WVH_14D968E0");
                managelogform.HasButtons = true;
                managelogform.Mode = FormTableMode.EditForm;

                HelpId = "iis_ftp_view_service_logs";
                // Save and Cancel from the form are routed to Form_Action_Handler.
                managelogform.Command += new System.Web.UI.WebControls.CommandEventHandler(this.Form_Action_Handler);

                html += managelogform;
                SetHtml(html);
            }

            private void Form_Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
            {
                switch(e.CommandName)
                {
                    case "cancel":
                    {
                        Response.Redirect ("overview.aspx");
                        break;
                    }
                    case "save":
                    {
                        // set load log and file setting
                        try
                        {   
                             // Validation runs inside the try, so nothing is saved unless the page
                             // validators pass, and the conversion errors below fall into the same
                             // catch.
                             if (this.IsValid == true)
                             {
                                 System.Collections.Hashtable ht = (System.Collections.Hashtable)managelogform.GetFormProperties();
                                 // Going through ToString throws if the LogFile field is absent or
                                 // is not a whole number; the catch turns that into the error
                                 // message.
                                 int logfilesize = Convert.ToInt32(ht["LogFile"].ToString());
                                 
                                 // Accepted sizes run from 0 to 4000 inclusive: 4000 is saved,
                                 // while 4001 or -1 raises the localized error and nothing is
                                 // written.
                                 if ( logfilesize < 0 || logfilesize > 4000 )
                                 {
                                     throw (new Exception(_("MSGID_WVH_4C40851")));
                                 }
                                 else
                                 {
                                     SetLogSchedule(ht);
                                     Response.Redirect ("overview.aspx");
                                 }
                             }
                        }
                        catch(Exception e1)
                        {
                            // A localized format text is filled with the localized exception
                            // message, and the raw exception message is appended after it.
                            string m = String.Format(_("MSGID_WVH_901F466"), LanmeFen.UI.I18N.Helper.GetLocalizedMessage(e1)) + e1.Message;
                            SetErrorMessage (m);
                        }
                        break;
                    }
                }
            }

            /// <summary>
            /// Writes the chosen rotation and file size for the current site index to the backend.
            /// </summary>
            private void SetLogSchedule(System.Collections.Hashtable ht)
            {
                
                int LogFile = Convert.ToInt32(ht["LogFile"]);
                int LogRotate = Convert.ToInt32(ht["LogRotate"]);
                
                int index = VSCBackend.Config.Index;

                // The form's rotation choice is not passed through unchanged: 0 is sent as 4, 1 to
                // 3 are sent as themselves, and 4 and 5 are both sent as 0, with 4 also replacing
                // the file size by -1. Any other value matches no case, and nothing is written.
                switch (LogRotate.ToString())
                {
                    case "0": 
                         VSCBackend.SetLogSchedule (index, 4, LogFile);
                         break;

                    case "1":
                         VSCBackend.SetLogSchedule (index, 1, LogFile);
                         break;
                        
                    case "2":
                         VSCBackend.SetLogSchedule (index, 2, LogFile);
                         break;

                    case "3":
                         VSCBackend.SetLogSchedule (index, 3, LogFile);
                         break;

                    case "4":
                         VSCBackend.SetLogSchedule (index, 0, -1);
                         break;

                    case "5":
                         VSCBackend.SetLogSchedule (index, 0, LogFile);
                         break;
                }

            }
            
            #region Web Form Designer generated code
            override protected void OnInit(EventArgs e)
            {
                //
                // CODEGEN: This call is required by the ASP+ Windows Form Designer.
                //
                InitializeComponent();
                base.OnInit(e);
            }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ID = "msftp_managelogs";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        #endregion
    }
  }
