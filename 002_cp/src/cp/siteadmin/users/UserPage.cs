namespace Minonex.CP.siteadmin.users
{
    using System;
    using System.Web.UI;
    
    using LanmeFen;
    using LanmeFen.UI;
    using LanmeFen.UI.FormTable;
    
    using Minonex.WVH;
    using Minonex.CP.Lib;
    
    public class UserPage : SiteAdminPage
    {
        protected int UserID = -1;
        private UserInfo _UserInfo = null;

        override protected void OnInit(EventArgs e)
        {
            try
            {
                bool idChanged = false;
		        if (Request["userid"] != null)
		        {
    		        UserID = Int32.Parse(Request["userid"]);
    		       
                    if (Globals.LoginLevelData["SelectedUserID"] == null ||
                        (int)Globals.LoginLevelData["SelectedUserID"] != UserID)
                    {
                        Globals.LoginLevelData["SelectedUserID"] = UserID;
                        idChanged = true;
                    }
		        }
		        else
		        {
    		        UserID = (int)Minonex.CP.Lib.Globals.LoginLevelData["SelectedUserID"];
		        }

    		    if (Globals.LoginLevelData["SelectedUserName"] == null || idChanged == true)
		        {
                    string fname = UserInfo.User.FullName;
                    if(fname == null || fname == "")
                      fname = UserInfo.User.UserName; 
                    Globals.LoginLevelData["SelectedUserName"] = fname;
                                       
		        }
    		    	
	        }
            catch(FormatException)
            {}

        	// INITIALIZE
            Load += new System.EventHandler(Page_Load);

	        // Calls the parent's OnInit() method
	        // (must always be done at the end of the OnInit method
	        base.OnInit(e);
        }

	    private void Page_Load(object sender, EventArgs e)
	    {
		    if (Page.IsPostBack == false)
		    {
			    EnsureChildControls();

			    InitializePageData();
		    }
	    }

        /// <summary>
        /// Derived classes should use this method for initializing their controls
        /// </summary>
        virtual protected void InitializePageData() {}

        /// <summary>
        /// Derived classes should use this method for rendering their custom
        /// interface....this method is called by RenderForm only after the
        /// UserInfo has been initialized.
        /// </summary>
        virtual protected void RenderCanvas() {}

        /// <summary>
        /// Protected UserInfo property that can be used by derived classes
        /// </summary>
        protected UserInfo UserInfo 
        {
            get 
            {
                // check the current value
                if (_UserInfo == null)
                {
                    // Initialize the UserInfo object
			        _UserInfo = ProvEngine.GetUserInfo(UserKey);
                }

                // return the object
                return _UserInfo;
            }
        }
        
        protected UserKey UserKey
        {
            get 
            {
                return new UserKey(UserID);
            }
        }

        public override void RenderForm() 
        {            
            try
            {
                RenderCanvas();
            }
            catch(Exception ex) 
            {
                SetErrorMessage(ex);
            }
        }
    }
}
