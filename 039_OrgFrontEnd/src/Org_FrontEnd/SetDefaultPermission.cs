/*
 * Page for applying default file-system permissions. RenderForm builds the form and hooks up its
 * command handler. On the first request, Page_Load fills the form according to the "display" query
 * value. The handler then calls the backend and redirects back here with display=result or
 * display=error, or leaves for the shortcuts page.
 */
using	System;
using	LanmeFen.UI;
using	System.Web.UI.WebControls;
using	LanmeFen.UI.FormTable;
using   Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.FileManager
{
	/// <summary>
	/// The static fields are translated once, when the class is first used, not on each request.
	/// </summary>
	public class messages 
	{
		public static string _(string str) 
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}
		public static string help = _("MSGID_WVH_B9C50E5");
		public static string result = _("MSGID_WVH_1C4F8D61");
	}
	public class SetDefaultPermission : FileManagerOrgAdminPage
	{
		private DefaultPermissionForm DPForm;
		private void Page_Load(object sender, System.EventArgs e)
        {
			// DPForm is assigned only in RenderForm, so RenderForm must already have run before
			// this point.
			if (!Page.IsPostBack) 
			{
		    	EnsureChildControls();
				if (Request.QueryString["display"] == "result") 
				{					
					// Showhelp is set before LoadData because LoadData picks the buttons from it;
					// false here yields only the done button.
					DPForm.Showhelp = false;
					DPForm.LoadData(_(messages.result));
				} 
				else if (Request.QueryString["display"] == "error") 
				{
					DPForm.Showhelp = false;
					DPForm.LoadData(_("MSGID_WVH_2CD68CFC"));
				} 
				else 
				{			
					DPForm.Showhelp = true;
	            	DPForm.LoadData(_(messages.help));
		        }
			}		
		}

		protected override void OnInit(System.EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			Load += new System.EventHandler(Page_Load);
		}
		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			
			switch (e.CommandName)
			{
				case "edit":
					if (ApplyDefaultPermissions()) 
					{
						// The false argument lets the request continue instead of ending it at the
						// redirect.
						Response.Redirect("SetDefaultPermission.aspx?display=result", false);
					}
					else 
					{
						Response.Redirect("SetDefaultPermission.aspx?display=error", false);
					}
					break;	
				case "cancel":		
					Response.Redirect("../../shortcuts.aspx", false);
					break;
				case "done":		
					Response.Redirect("../../shortcuts.aspx", false);
					break;							
			}
		}	
		private bool ApplyDefaultPermissions()
		{
			return VSCBackend.SetDefaultFSPermissions();
		}

		public override void RenderForm()
		{
            Html contents = new Html();
			DPForm = new DefaultPermissionForm();
            DPForm.Title = _("MSGID_WVH_D19B14D");
			DPForm.Mode = FormTableMode.Display ;
			HelpId = "filemanager_setdefaultpermission";
			DPForm.Command += new CommandEventHandler(Form_Action_Handler);					
			if (Request.QueryString["display"] != "result")
				DPForm.Showhelp = true;
			else
				DPForm.Showhelp = false;		
			contents+=DPForm;
			SetHtml(contents);
		}
	}
}
