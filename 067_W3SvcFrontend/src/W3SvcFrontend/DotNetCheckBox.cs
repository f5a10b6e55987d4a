/*
 * Adds a checkbox that, just before rendering, registers a page startup script defining the
 * client-side ShowWarning function, which raises an alert when the checkbox passed to it is
 * ticked.
 */
namespace Minonex.Services.w3svc
{
	using System;	
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;	
	using System.Web.UI.WebControls;
	using LanmeFen.WVH;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using Minonex.WVH.ServiceFrontendPlugin;

	public class DotNetCheckBox : CheckBox
	{
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			
			// The fixed key makes the script go out once per page, however many of these
			// checkboxes render.
			if( ! Page.IsStartupScriptRegistered("check_all_script") )
			{
				string checkAllScript = 
@"<script language=""JavaScript"">
function ShowWarning(checkbox_id) {
   if (checkbox_id.checked == true)
   alert('WARNING:This option requires ""Pool Type"" to be selected as ""Dedicated"" otherwise the provisioning will fail.');
   }
</script>
";
				Page.RegisterStartupScript("check_all_script", checkAllScript);				
			}
			
		}

	}
}
