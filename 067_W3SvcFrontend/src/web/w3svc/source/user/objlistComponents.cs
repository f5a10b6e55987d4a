/*
 * Lists the standard components from the backend, with an add button that leads to the upload
 * page. A backend failure is shown as a formatted error message, and the list is then bound to a
 * null dictionary. A "remove" command takes the part of its argument before the first colon as the
 * component name and sends it to the removal page, which does the actual work.
 */
namespace Minonex.Services.w3svc
{
    using System;
    using System.Security.Principal;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
 
    using Minonex.WVH.ServiceFrontendPlugin;
    using LanmeFen;
    using LanmeFen.UI;
	using LanmeFen.WVH;

	public class listComponents : W3SvcISPAdminPage
    {
        private ComponentsList components;

        private void Page_Load(object sender, EventArgs e)
        {
            // Put user code to initialize the page here
            if (Page.IsPostBack == false)
            {
                EnsureChildControls();
            }
        }
        
        public override void RenderForm()
        {
            Html Data = new Html();
            EDictionary Dict=null;
			components = new ComponentsList();
			components.AddItemButtonText = @_("MSGID_WVH_7145A8E");
			components.AddItemButtonUrl = "uploadComponents.aspx";
			try {
			Dict = SCIBackend.ListStandardComponents();
			} catch(Exception e) {
                            string message = String.Format(@_("MSGID_WVH_22890B92"), e.Message);
                            SetErrorMessage(message);
			}

			components.DataSource = new ComponentsListData(Dict);
			HelpId="wvh_list_asp_components";
			components.Command += new CommandEventHandler(this.List_Action_Handler);
			Data += components;
			SetHtml(Data);
        }
        private void List_Action_Handler(Object sender, CommandEventArgs e)
        {
			string args = (string)e.CommandArgument;
			switch(e.CommandName)
			{
				case "remove":
				{
				// When the argument has no colon, the whole argument is used as the component
				// name.
				String[] idArr = args.Split(new Char[] { ':' });
				Response.Redirect("removeComponents.aspx?componentName=" + idArr[0]);
				break;
				}

			}
		}

    }
}
