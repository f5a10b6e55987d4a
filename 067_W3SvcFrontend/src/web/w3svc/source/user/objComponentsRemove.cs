/*
 * Removes the standard component named in the componentName query string as soon as the page
 * loads, then redirects to the component list. When the backend reports success, the name is also
 * dropped from the comma-separated componentList in the config, and the config is saved. The page
 * renders nothing and handles no form commands.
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
	using LanmeFen.UI.FormTable;


	 public class ComponentsRemove : W3SvcISPAdminPage
    {
	public  bool removeComponentStatus;
	  public ComponentsRemove()
	  {

	  }

	  private void Page_Load(object sender, EventArgs e)
	  {
		string removeComponent=Request.QueryString["componentName"];
		 removeComponentStatus=removeStandardComponent(removeComponent);
		 if (removeComponentStatus == true)
    		{
			string tempstr="";
			// Rebuilds the list without the removed name. For example, "a,b,c" minus "b" gives
			// "a," then "a,c". Minus "c" it gives "a,b,", and the trailing comma is then trimmed
			// to "a,b".
			string[] list  = System.Text.RegularExpressions.Regex.Split(SCIBackend.Config.componentList, ",");
			for(int i = 0; i<list.Length;i++)
			{
				if(!(list[i].ToString().Equals(removeComponent)))
				{
					if( i == (list.Length-1))
					{
						tempstr+=list[i].ToString();
					}
					if( i >= 0 && i < (list.Length-1))
					{

					tempstr=tempstr+list[i].ToString()+",";
					}
				}
			}
			if(tempstr.EndsWith(","))
			{
				tempstr = tempstr.Remove((tempstr.Length-1),1);
			}
			
			SCIBackend.Config.componentList = tempstr.ToString();
			SCIBackend.SaveConfigChanges();
    		}
		// The redirect happens whether or not the removal succeeded.
		Response.Redirect("listComponents.aspx");
	  }
		
	  private bool removeStandardComponent(string removeComponent)
	  {
		// Besides returning the backend's result, this also stores it in the public
		// removeComponentStatus field.
		removeComponentStatus = SCIBackend.removeStandardComponent(removeComponent);
		return removeComponentStatus;
	  }
	  private void Form_Action_Handler(Object sender, CommandEventArgs e)
	  {

	  }

	  public override void RenderForm()
	  {

	  }

	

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
            ID="W3SVCAppPoolsConfigure";
            this.Load += new System.EventHandler(this.Page_Load);
        }
	 }

}
