namespace Minonex.CP.siteadmin.users
{
using System;
using System.Data;
using System.Web.UI;
using System.Collections;
using System.Management;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using LanmeFen.DataBase;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI;
using LanmeFen;
using Minonex.WVH;

using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.CP.siteadmin;
using LanmeFen.WVH;



[ ReturnPointSaver ]
public class service_list : UserPage
{
    /// <summary>
    /// The list of site services.
    /// </summary>
    ServiceList list;

    override protected void
    RenderCanvas()
    {

        Html html = new Html();

        // can't remove services from the admin, so lets not give them the chance
        SiteInfo workingsite = (SiteInfo) Globals.LoginLevelData["WorkingSiteInfo"];
        if (UserInfo.User.UserName == workingsite.Site.AdminUserName)
        {
            //
            // Tell them that they can't do this
            //
            Label l = new Label();
            l.Text = "Services cannot be added/removed to the main administrator of the site. You can only add them to other administrators or other users.";
            l.CssClass = "text-normal";
            html.Add(l);
            html.Add(HtmlUtil.nbsp());
            SetHtml(html);
            return;
        }

        //
        // Render the list of services
        //
        this.list = new ServiceList();

        HelpId = "services_page_for_users";

        list.DataSource = new SvcsListData(UserInfo);
        list.Command += new CommandEventHandler(this.Action_Command);

        list.GlobalActions.Add(
            new ToolbarLink(_("MSGID_95"), "add_svcs.aspx"));

        html.Add(list);

        SetHtml(html);

    }//fun

    /// <summary>
    /// This is where we handle the commands that are put into the columnactions
    /// in serviceList.
    /// </summary>
    protected void
    Action_Command(object sender, CommandEventArgs e)
    {

        int serviceID = Convert.ToInt32(e.CommandArgument);
        Globals.LoginLevelData["serviceID"] = serviceID;

        switch (e.CommandName) {

        case "overview":

            // show the service-specific overview page
            Response.Redirect("service_overview.aspx?returnTo=service_list.aspx");
            break;

        case "edit":

            //Edit the current users services
            Response.Redirect("service_edit.aspx?returnTo=service_list.aspx");
            break;

        case "remove":

            //alter the current serviceList
            try {

                RemoveService(serviceID);

                //Go back to the same page to refresh the list
                Response.Redirect("service_list.aspx", false);
            } catch (Exception ex) {
                SetErrorMessage(_("MSGID_393"), ex);
            }

            break;
        }//switch
    }//fun

    // find the right svc User and try to
    // remove it
    private void
    RemoveService(int serviceid)
    {
        // find the virtualservice user
        VirtualServiceUserKey vsuid = null;
        foreach (VirtualServiceUserInfo v in UserInfo.Services)
            if (((Key)v.User.ServiceID).ID == serviceid)
            {
                vsuid = v.User.VirtualServiceUserID;
                break;
            }

        // we didnt' find one?
        if (vsuid == null)
            throw new InternalErrorException("RemoveService() got an invalid serviceid");

        // remove the service
        string id = ProvEngine.AsyncUserRemoveServices( UserInfo.User.UserID, new VirtualServiceUserKey[1] { vsuid } );
        ISPAdminGlobals.RedirectToAsyncStatusPage( id, "service_list.aspx");

    }//fun


    //-------------------------------------------------------
    // Implementation of my datasource class
    //-------------------------------------------------------
    public class SvcsListData : DataSource
    {
        UserInfo userinfo;
        VirtualServiceUserInfo[] m_editServiceList;

        public
        SvcsListData( UserInfo uinfo )
        {
            userinfo = uinfo;
            // Load our editable list of services from the servicelist
            m_editServiceList = userinfo.Services;
        } //Fun


        //
        // Get the Data in a fliplist format.
        //
        protected override DataView
        GetData( )
        {
            DataTable dataTable = new DataTable("Fliplist Data Table");
            dataTable.Columns.Add(new DataColumn("uid",             typeof(int)) );
            dataTable.Columns.Add(new DataColumn("ServiceName",     typeof(string)) );
            dataTable.Columns.Add(new DataColumn("ServiceVersion",  typeof(string)) );
            dataTable.Columns.Add(new DataColumn("ServiceID",       typeof(int)) );

            // buildtheDataTable
            for (int i = 0; i < m_editServiceList.Length ; i++ )
                {
                    VirtualServiceUserInfo cur = m_editServiceList[i];
                    DataRow row = dataTable.NewRow();
                    row["uid"]              = i;
                    row["ServiceName"]      = _(cur.User.ServiceDisplayName);
                    row["ServiceVersion"]   = cur.User.ServiceVersion;
                    row["ServiceID"]        = cur.User.ServiceID.ID;
                    dataTable.Rows.Add(row);
                }//for

            return dataTable.DefaultView;
        }// fun;

        private ServiceInfo[] Services
        {
            get
            {
                ServiceInfo[]  updServices = null;
                updServices = ServiceHelper.GetActiveServices();
                return updServices;
            }
        }//prop

    }//class
}//class

}

namespace Minonex.CP.siteadmin.users {

using System;
using System.Web.UI.WebControls;
using LanmeFen.UI.Fliplist;

//-------------------------------------------------------
// Implementation of my fliplist class
//-------------------------------------------------------
public class ServiceList : Fliplist
{


    public ServiceList() : base()
    {

    }


    protected override void
    OnInit(EventArgs e)
    {
        ID = "services";
        Title = _("MSGID_23");

        AddColumn("ServiceName",    _("MSGID_980"));
        AddColumn("ServiceVersion", _("MSGID_537"));

        // Create action column
        ActionsColumn action = new ActionsColumn("ServiceID",   _("MSGID_892"));

        action.Actions += Fliplist.Edit;
        action.Actions += Fliplist.View;

        if (Minonex.CP.Lib.Globals.HasServices)
        {
            action.Actions += Remove;
        }

        action.Command += new CommandEventHandler ( this.ParentCommandHandler );
        action.ItemStyle.Width = new Unit(160, UnitType.Pixel);

        AddColumn(action);

    }//fun

}//class

}

namespace Minonex.CP.siteadmin.users
{
using System;
using System.Data;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen.DataBase;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;
using LanmeFen;
using Minonex.WVH;


/// <summary>
/// View the services for a user.
/// </summary>
public class service_overview : UserServiceBasePage
{
    VirtualServiceUserOptions _options = null;

    override protected void
    InitializePageData()
    {
        _options.SetConfig(VirtualServiceUserInfo);
    }//prop

    override protected void
    RenderCanvas()
    {

        Html html = new Html();

        _options = new VirtualServiceUserOptions(VirtualServiceUserInfo, SiteInfo);

        HelpId = "list_service_components";

        html.Add(_options);
        SetHtml(html);
    }//prop

}//class
}//namespace

namespace Minonex.CP.siteadmin.users
{
    using System;
    using System.Collections;
    using System.Data;
    using LanmeFen.DataBase;
    using LanmeFen.UI.Fliplist;
    using LanmeFen;
    using Minonex.CP.Lib;
    using Minonex.WVH;


    /// <summary>
    /// ServicesDataList is a simple derivation of Dataset
    /// that retrieves a list of services running under control panel
    /// </summary>
    public class ServicesDataList : DataSource
    {
        VirtualServiceComponentData[]   m_ServicesList;
        private string SiteName;


        public
        ServicesDataList( string sitename )
        {

            try
            {
                SiteName = sitename;
                m_ServicesList = GetServicesList();
                m_DataSource = m_ServicesList;
            }
            catch (Exception ex)
            {
                SetErrorMessage(_("MSGID_249"), ex);
                m_ServicesList = new VirtualServiceComponentData[0];
                m_DataSource = m_ServicesList;
            }

        }//fun();

        //
        // Construct ServicesDataList by
        // directly passing VirtualServiceComponentData
        //
        public
        ServicesDataList( VirtualServiceComponentData[] services )
        {

            try
            {
                m_ServicesList = services;
                m_DataSource = m_ServicesList;
            }
            catch (Exception )
            {
                m_ServicesList  = null;
                m_DataSource    = null;
            }

        }//fun()

        //
        // Methods that builds the service list
        //
        VirtualServiceComponentData[] 	GetServicesList()
        {

            VirtualServiceComponentData[] services = new VirtualServiceComponentData[2];

            Hashtable table = new Hashtable();

            table["Name"]       = @"IIS FTP";
            table["Version"]    = @"5.0";
            services[0] = new VirtualServiceComponentData ( table );


            table["Name"]       = @"MS Exchange";
            table["Version"]    = @"5.0";
            services[1] = new VirtualServiceComponentData ( table );

            return services;
        }//GetServicesList()

        //
        // utility method to generate unique id for
        // a given service
        //
        private string
        GenerateUID(string name, string version)
        {
            return name + "-" + version;
        }//

        //
        // Overriding SetActualDataSource()
        // to do object casting
        //
        public override void
        SetActualDataSource()
        {
            m_ServicesList = new VirtualServiceComponentData[((object[])m_DataSource).Length];
            for ( int i = 0; i < ((object[])m_DataSource).Length; i++ )
                m_ServicesList[i] = (VirtualServiceComponentData)((object[])m_DataSource)[i];
            m_DataSource = m_ServicesList;
        }//

        //
        // ItemCount is derived from retrieved ServicesList
        //
        public override int
        ItemCount
        {
            get
            {
                try
                {
                    return m_ServicesList.Length;
                }
                catch (Exception )
                {
                    return 0;
                }
            }
        }//ItemCount property

        //
        // GetPage() goes through ServicesList and gets items from
        // [ page * pageSize, (page + 1) * pageSize )
        //
        public override DataView
        GetPage(int page)
        {

            //
            // Create table
            //
            DataTable dataTable = new DataTable("Fliplist Data Table");
            //
            // Add cols 'uid', 'service_name', 'service_version', 'select'
            // in DataTable
            dataTable.Columns.Add(new DataColumn("uid",         typeof(int)) );
            dataTable.Columns.Add(new DataColumn("service_name",    typeof(string)) );
            dataTable.Columns.Add(new DataColumn("service_version",     typeof(string)) );
            dataTable.Columns.Add(new DataColumn("select",      typeof(string)) );

            //
            // Go through ServicesList and get
            // items from [ page * pageSize, (page + 1) * pageSize )
            //
            int startItem   = Math.Max(0, page * m_PageSize);
            int endItem     = Math.Min(startItem + m_PageSize, ItemCount);

            for (int i = startItem; i < endItem; i++)
            {
                //
                // Create a row
                //
                VirtualServiceComponentData     cur = m_ServicesList[i];
                DataRow row     = dataTable.NewRow();
                //
                // Fill in uid, name, version and select
                //
                row["uid"]              = i;
                row["service_name"]     = cur.Name;
                row["service_version"]  = cur.Version;
                row["select"]           =  cur.Name + "-" + cur.Version;
                //
                // Add the completed row to the table
                dataTable.Rows.Add(row);
            }//for
            return dataTable.DefaultView;
        }//

    }//class
  }//namespace
namespace Minonex.CP.siteadmin.users
{
    using System;
    using System.Collections.Specialized;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using LanmeFen.UI;
    using LanmeFen.UI.ShortCut;
    using Minonex.CP.Lib;
    using Minonex.WVH;
    //
    // The content page for the UserActions page (com).
    //
    public class UserActions : UserPage
    {
        protected override void
        RenderCanvas()
        {
            Html html = new Html();
            UserActionsShortcuts shortcuts = new UserActionsShortcuts(UserInfo, new EventHandler(OnServiceClick));

            HelpId = "user_actions";
            html.Add(shortcuts);
            SetHtml(html);
        }

        // don't load anything from disk if we don't need to
        protected override void
        InitializePageData()
        {
        }//fun


        private void
        OnServiceClick(object sender, EventArgs e)
        {
            VSCULinkButton button = (VSCULinkButton)sender;
            Globals.LoginLevelData["SelectedUser"] = UserID;
            Globals.LoginLevelData["SelectedVirtualServiceComponent"] = button.VSCKey;
            Globals.LoginLevelData["SelectedVirtualServiceComponentUser"] = button.VSCUKey;
            Response.Redirect(button.Url, false);
        }//fun
    }//class UserActions
}//namespace Minonex.CP.siteadmin.users



namespace Minonex.CP.siteadmin.users
{
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Collections.Specialized;
using LanmeFen.UI;
using LanmeFen.UI.ShortCut;
using LanmeFen.UI.I18N;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

/// <summary>
					///
					/// This is the list of actions available to the user as a whole (all services).
					///
					/// </summary>
public class UserActionsShortcuts : ShortCutTable, IGlobalization
{
    // ABOUT: this is the hashtable that holds the section for each service
    // this is used to cache already created sections
    private Hashtable _serviceSectionCollection;

    // create or reuse an already created section
    private ShortCutSection
    _ServiceSection(ServiceKey sid, string displayName)
    {
        // add the service id if it doesn't already
        // exist.
        string sectionid = sid.getPrimaryKey();
        if (_serviceSectionCollection.ContainsKey(sectionid))
        {
            return _serviceSectionCollection[sectionid] as ShortCutSection;
        }
        else
        {
            ShortCutSection s = new ShortCutSection(displayName);
            this.Sections.Add(s);
            _serviceSectionCollection[sectionid] = s;
            return s;
        }
    }//fun

    //
    // Constructor
    //
    public UserActionsShortcuts(UserInfo userInfo, EventHandler eventHandler)
    {
        string fullname = userInfo.User.FullName;
        if (fullname == null || fullname == "")
            fullname = userInfo.User.UserName;
        Title = string.Format(_("MSGID_818"), fullname);

        _serviceSectionCollection = new Hashtable();

        foreach (VirtualServiceComponentUserData service in userInfo.ServiceOptions)
        {
            IVirtualServiceComponentUser vscu = ServiceManager.GetVirtualServiceComponentUser(service);
            if (vscu == null) {continue;}
            vscu.VirtualServiceComponentData = Globals.GetSiteVSCData(service.VirtualServiceComponentID.ID);

            // get the actions this vscuser has
            ShortcutLink[] urls = ((IParentActions)vscu).ParentActionURLs;
            if (urls == null) {continue;}

            //
            // we want to associate all of the actions for this service (vscu)
            // to a single group, so we create a new group to plug it all into.
            //

            ShortCutGroup g = new ShortCutGroup(
                ((IPageNavigation)vscu).IconURL,
                service.Name,
                ((IPageNavigation)vscu).OverviewPageURL);


            foreach (ShortcutLink u in urls)
            {
                // this is the virtualservicecomponent id and virtualservicecomponentuser id
                // that we'll embed into the javascript events so that we can recieve the id
                VirtualServiceComponentKey vsckey = service.VirtualServiceComponentID;
                VirtualServiceComponentUserKey vscukey = service.VirtualServiceComponentUserID;

                // now add the proper link to the section
                g.ShortCuts.Add(new VSCUShortCut(u.Text,
                                u.Url,
                                vsckey,
                                vscukey,
                                eventHandler));

            }//uf

            ShortCutSection section = _ServiceSection(service.ServiceID, _(service.ServiceDisplayName));
            section.Groups.Add(g);

        }//servInfo

    }//fun


    // NEED TO DECLARE INTERFACE EXPLICITLY
    // (ABOUT GLOBALIZATION)
    string IGlobalization._(string msgid)
    {
        return _(msgid);
    }//
}//class UserActionsShortcuts


internal class VSCUShortCut : ShortCut
{
    private VSCULinkButton m_Button;

    public VSCUShortCut(string title, string url, VirtualServiceComponentKey vsckey, VirtualServiceComponentUserKey vscukey, EventHandler handler) : base(title, url)
    {
        m_Button = new VSCULinkButton();
        m_Button.Text = Title;
        m_Button.Click += handler;
        m_Button.Url = url;
        m_Button.VSCKey = vsckey;
        m_Button.VSCUKey = vscukey;
    }//fun

    public override Control
    Render()
    {
        return m_Button;
    }//fun
} //class




//
// VSCU == VirtualServiceComponentUser, this is the subclass of LinkButton that
// holds all the "dangerous" information about VirtualServiceComponentKey and VirtualServiceComponentUserKey
//
internal class VSCULinkButton : LinkButton
{ 
    public VirtualServiceComponentKey VSCKey
    {
        get { return (VirtualServiceComponentKey)(ViewState["VirtualServiceComponentKey"]); }
        set { ViewState["VirtualServiceComponentKey"] = value; }
    }//prop

    public VirtualServiceComponentUserKey VSCUKey
    {
        get { return (VirtualServiceComponentUserKey)(ViewState["VirtualServiceComponentUserKey"]); }
        set { ViewState["VirtualServiceComponentUserKey"] = value; }    
    }//prop

    public string Url
    {
        get { return (string)(ViewState["Url"]); }
        set { ViewState["Url"]  = value; }
    }//prop
}//class VscuLinkButton
}//namespace




namespace Minonex.CP.siteadmin.users
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using LanmeFen.DataBase;
    using LanmeFen.UI;
    using LanmeFen.UI.Fliplist;
    using LanmeFen.UI.FormTable;
    using LanmeFen.UI.Wizard;
    using Minonex.CP.common.widgets.plans;
    using Minonex.CP.Lib;
    using Minonex.CP.services;
    using Minonex.WVH;


    /// <summary>
					/// Summary description for UserWizard.
					/// </summary>
    public class UserWizard : ServiceSelectionWizard
    {
        string      _siteName;
        int         _userID = -1;

        public
        UserWizard( string siteName, WizardMode mode )
            : base(mode)
        {
            Title = _("MSGID_242");

            // in add mode, we select services, then plans.
            // in edit mode, we select components, then plans.
            if (Mode == WizardMode.Add)
                FirstPageType = typeof(UserInfoPage);
            else
                FirstPageType = typeof(UserSelectServicesPage);

            _siteName = siteName;

            this.ServiceConfigWizardPage = typeof(ServiceConfigWizardPage);
            this.SummaryWizardPage = typeof(SummaryWizardPage);
        }//fun

        //
        // The UserWizard ADD constructor
        //
        public
        UserWizard( string siteName )
            : this(siteName, WizardMode.Add)
        {
        }//fun

        //
        // The UserWizard MODIFY constructor
        //
        public
        UserWizard( string siteName, int userID )
            : this(siteName, WizardMode.Modify)
        {
            _userID = userID;
        }//fun

        //
        // the type of the services this wizard selects
        //
        protected override System.Type ServiceType
        {
            get { return typeof(VirtualServiceInfo); }
        }//prop

        //
        // Get the UserInfo object from the UserWizard data.  If we're
        // in modify mode this is easy, since we're just altering the original
        // UserInfo.
        //
        public UserInfo UserInfo
        {
            get
            {
                UserInfo userInfo;
                if (this._userID == -1)
                    userInfo = new UserInfo();
                else
                    userInfo = this.OrginalUserInfo;

                ReadUserInfo(userInfo);
                return userInfo;
            }//get
        }

        //
        // utility fun to read the hashtable into the userinfo class
        //
        public void ReadUserInfo(UserInfo info)
        {

            UserData data = info.User;
            IDictionary generalData =
                base.Data["generalData"] as IDictionary;
            data.FirstName = (string)generalData["firstname"];
            data.MiddleName = (string)generalData["middlename"];
            data.LastName = (string)generalData["lastname"];

            // conditionally add "fullname"
            if ((data.FirstName != null && data.FirstName != "") ||
                (data.MiddleName != null && data.MiddleName != "") ||
                (data.LastName != null && data.LastName != "")
                )
            {
                if (data.MiddleName != null && data.MiddleName.Trim().Length > 0)
                {
                    string[] name = { data.FirstName, data.MiddleName.Trim(), data.LastName };
                    data.FullName = string.Join(" ", name);
                }
                else
                {
                    string[] name = {data.FirstName, data.LastName};
                    data.FullName = string.Join(" ", name);
                }
            }

            data.Description = (string)generalData["desc"];
            data.Email = (string)generalData["email"];
            data.Phone = (string)generalData["phone"];

            // username and password not editable
            if (base.Mode == WizardMode.Add)
            {
                data.UserName = (string)generalData["username"];
                data.Password = (string)generalData["password"];
                data.Enabled = true;
            }

            data.Street = (string)generalData["street"];
            data.POBox = (string)generalData["pobox"];
            data.City = (string)generalData["city"];
            data.State = (string)generalData["state"];
            data.Zip = (string)generalData["zip"];
            data.Country = (string)generalData["country"];
            data.Company = (string)generalData["company"];
            data.Department = (string)generalData["department"];
            data.Office = (string)generalData["office"];

            if (!IsSelf)
                data.IsAdmin = (bool)generalData["siteadmin"];


            // for appliance, save the extra information we're not supposed to save
            if (Globals.IsAppliance)
            {
                string xmlData = LanmeFen.WVH.MinonexFormatter.Serialize(data);
                data.UserDetails = xmlData;
            } //if


            // the selected services
            IDictionary servicesSettings =
                base.Data["servicesSettings"] as IDictionary;

            info.Services = new VirtualServiceUserInfo[SelectedServices.Length];
            int idx = 0;
            foreach (ComponentBundle info2 in this.SelectedServices)
            {
                VirtualServiceInfo virtInfo = (VirtualServiceInfo)info2;

                // services and service configuration
                IDictionary settings = servicesSettings[((Key)virtInfo.VirtualService.ServiceID).ID] as IDictionary;
                info.Services[idx++] = settings["config"] as VirtualServiceUserInfo;
            }//foreach
        }//fun

        //
        // fill in the widget hashtables with the userInfo data.
        //
        public void WriteUserInfo(IDictionary defaultValues, UserInfo userinfo)
        {
            IDictionary generalData = new ListDictionary(); defaultValues["generalData"] = generalData;

            UserData data = userinfo.User;

            //
            // On appliance, store the whole structure from the existing template
            // in the user's User.Details field
            //
            UserData appliance_data;
            if (Globals.IsAppliance && data.UserDetails != null)
            {

                appliance_data = LanmeFen.WVH.MinonexFormatter.Deserialize(data.UserDetails) as UserData;

                data.MiddleName = appliance_data.MiddleName;
                data.Street     = appliance_data.Street;
                data.City       = appliance_data.City;
                data.State      = appliance_data.State;
                data.Country    = appliance_data.Country;
                data.Company    = appliance_data.Company;
                data.Department = appliance_data.Department;
                data.Office     = appliance_data.Office;
                data.Email      = appliance_data.Email;
                data.Phone      = appliance_data.Phone;
                data.Description= appliance_data.Description;
                data.FullName   = appliance_data.FullName;
                data.POBox      = appliance_data.POBox;
                data.Zip        = appliance_data.Zip;
            }//if

            generalData["username"]     = data.UserName;
            generalData["password"]     = data.Password;
            generalData["pwconfirm"]    = data.Password;
            generalData["email"]        = data.Email;
            generalData["firstname"]    = data.FirstName;
            generalData["middlename"]   = data.MiddleName;
            generalData["lastname"]     = data.LastName;
            generalData["desc"]         = data.Description;
            generalData["phone"]        = data.Phone;
            generalData["enabled"]      = data.Enabled;
            generalData["siteadmin"]    = data.IsAdmin;
            generalData["street"]       = data.Street;
            generalData["pobox"]        = data.POBox;
            generalData["city"]         = data.City;
            generalData["state"]        = data.State;
            generalData["zip"]          = data.Zip;
            generalData["country"]      = data.Country;
            generalData["company"]      = data.Company;
            generalData["department"]   = data.Department;
            generalData["office"]       = data.Office;

            IDictionary servicesData = new ListDictionary();
            defaultValues["servicesData"] = servicesData;
            IDictionary servicesSettings = (IDictionary)defaultValues["servicesSettings"];
            foreach (VirtualServiceUserInfo servinfo in userinfo.Services)
            {
                IDictionary settings = new ListDictionary();
                settings["config"] = servinfo;
                servicesSettings[((Key)servinfo.ServiceID).ID] = settings;

                // set the selection state
                string name = string.Format("serviceID{0}", ((Key)servinfo.ServiceID).ID);
                servicesData[name] = true;
            }//foreach
        }//fun

        //
        //    This sets the defaultValues object, which is then passed to the wizard pages.
        //
        protected override void
        DoSetDefaults(IDictionary defaultValues)
        {
            base.DoSetDefaults(defaultValues);

            defaultValues["currentPlan"] = "";
            defaultValues["generalData"] = new Hashtable();

            //
            // read the state into the hashtables
            //
            if (_userID >= 0)
                this.WriteUserInfo(defaultValues, this.OrginalUserInfo);

            // Presume that because they're adding a user
            // that they're going to want this component.
            if (!Globals.HasServices)
            {
                IDictionary servicesData = new ListDictionary();
                foreach (ComponentBundle serviceInfo in this.Services)
                {
                    string name = string.Format("serviceID{0}", ((Key)serviceInfo.ServiceID).ID);
                    servicesData[name] = true;
                }//foreach
                defaultValues["servicesData"] = servicesData;
            }
        }//fun()

        public UserPlanInfo CurrentPlanInfo
        {
            get
            {
                IDictionary generalData =
                    base.Data["generalData"] as IDictionary;
                string currentPlanName = generalData["planname"] as string;

                // under some conditions, we don't have a current plan
                if (currentPlanName == null)
                    return null;

                // check through the list, find the right plan.
                foreach (ServiceBundle info in this.EnabledPlans)
                {
                    PlanDefData plan = (PlanDefData)info.Data;
                    if (plan.Name == currentPlanName)
                    {
                        return (UserPlanInfo)info;
                    }
                }//uf

                return null;
            }//get
        }//prop

        public string SiteName
        {
            get { return _siteName; }
        }

        public bool IsSelf
        {
            get
            {
                if (this._userID == -1)
                    return false;

                if (this.OrginalUserInfo == null)
                    return false;

                return (String.Compare(this.OrginalUserInfo.User.UserName, Globals.MasterUsername, true) == 0);
            }//prop
        }//prop

        //
        // This fetches the UserInfo from the database, updating and changing any of
        // it in this class will not save any changes back into the database.
        //
        protected UserInfo OrginalUserInfo
        {
            get
            {
                object data = this.GetFromCache("userInfoCacheKey");
                if (data != null)
                    return (UserInfo)data;

                // load the userinfo
                IProvEngineConn con = ConnectionManager.CurrentProvEngine();
                if (con == null)
                    throw new InternalErrorException(_("MSGID_194")); // could not obtain connection with provengine

                UserInfo userInfo = con.GetUserInfo(new UserKey(_userID));
                if (userInfo == null)
                    throw new InternalErrorException(_("MSGID_1178"));

                // update the cache
                this.AddToCache("userInfoCacheKey", userInfo);
                return userInfo;
            }//get
        }//prop

        //
        // This fetches the SiteInfo from the database, updating and changing any of
        // it in this class will not save any changes back into the database.
        //
        public SiteInfo SiteInfo
        {
            get
            {
                object data = this.GetFromCache("siteInfoCacheKey");
                if (data != null)
                    return (SiteInfo)data;

                // load the siteinfo
                IProvEngineConn con = ConnectionManager.CurrentProvEngine();
                if (con == null)
                    throw new InternalErrorException(_("MSGID_194")); // could not obtain connection with provengine

                SiteInfo siteInfo = con.GetSiteInfo(new OUKey(SiteName));
                if (siteInfo == null)
                    throw new InternalErrorException(_("MSGID_266"));

                // update the cache
                this.AddToCache("siteInfoCacheKey", siteInfo);
                return siteInfo;
            }//get
        }//prop



        //
        // gets the services for the user that we're modifying
        //
        private VirtualServiceUserInfo[] UserServices
        {
            get
            {

                object data = this.GetFromCache("userSvcsCacheKey");
                if (data != null)
                    return (VirtualServiceUserInfo[])data;

                // update the cache
                VirtualServiceUserInfo[] userServices = OrginalUserInfo.Services;
                this.AddToCache("userSvcsCacheKey", userServices);
                return userServices;
            }//get
        }//prop

        //
        // This returns the services that are listed in the site that make sense to add
        // for a user.  We default to the sites services, but give priority to the user's
        // services if it lists any (such as server admin's use templates, so their users
        // can have different DS services than their sites)
        //
        public override ComponentBundle[] Services
        {
            get
            {
                if (Mode == WizardMode.Modify)
                {
                    // get a list of services for the current user
                    // and the services available (not provisioned by user)
                    // so we can return only services that the user can
                    // still be given
                    VirtualServiceUserInfo[] userServices = this.UserServices;
                    VirtualServiceInfo[] availableServices = PluginManager.Instance.GetUserProvisionableServices(SiteInfo.Services);

                    System.Collections.ArrayList userProvisionableServices = new System.Collections.ArrayList();
                    // first get the 'serviceID' of user's services
                    ArrayList serviceIDs = new ArrayList();
                    foreach (VirtualServiceUserInfo vsui in userServices)
                    {
                        serviceIDs.Add(((Key)vsui.ServiceID).ID);
                    }//foreach:userServices
                    // then get not-yet-provisioned services and see if those
                    // are promotable
                    foreach (VirtualServiceInfo vsi in availableServices)
                    {
                        // 1) make sure this service is not yet provisioned for the user, and
                        // 2) this is promotable instance of service
                        if ((!serviceIDs.Contains(((Key)vsi.ServiceID).ID)) &&
                            (vsi.VirtualService.CurrentStatus) )
                        {
                            userProvisionableServices.Add(vsi);
                        }//if
                    }//foreach:availableServices

                    // check for existence of -userProvisionableSrevice-'s
                    if (userProvisionableServices.Count == 0) // no result
                    {
                        return new VirtualServiceInfo[0];
                    }//if: userProvisionableServices.Count == 0

                    // give them back
                    return (VirtualServiceInfo[])userProvisionableServices.ToArray(typeof(VirtualServiceInfo));
                }
                else
                {
                    //
                    // filter for discriminating PROMOTED services
                    // from NOT-YET-PROMOTED services.
                    //

                    // holds new list of services
                    System.Collections.ArrayList newServices = new System.Collections.ArrayList();
                    // get original list of services
                    VirtualServiceInfo[] userProvisionableService = PluginManager.Instance.GetUserProvisionableServices(SiteInfo.Services);

                    foreach (VirtualServiceInfo vsi in userProvisionableService)
                    {
                        // only include service-element that is promoted
                        if (vsi.VirtualService.CurrentStatus)
                        {
                            newServices.Add(vsi);
                        }//if: logical filtering
                    }//foreach

                    // check for existence of non-filtered services
                    if (newServices.Count == 0) // NO: we got no promoted-service
                    {
                        return new VirtualServiceInfo[0];
                    }//if: newServices.Count == 0

                    // master array
                    return (VirtualServiceInfo[])newServices.ToArray(typeof(VirtualServiceInfo));

                }//if: this.mode
            }//get
        }//prop


        public UserPlanInfo[]
        EnabledPlans
        {
            get
            {
                object data = this.GetFromCache("plansCacheKey");
                if (data != null)
                    return (UserPlanInfo[])data;

                IProvEngineConn con = ConnectionManager.CurrentProvEngine();
                if (con == null)
                    throw new InternalErrorException(_("MSGID_194")); // could not obtain connection with provengine

                // fetch all enabled plans
                SearchObject search = new SearchObject();
                search.AddComparison(new Comparison("Enabled", 1));

                UserPlanInfoList templateInfo = con.GetUserTemplateInfoList(search);
                if (templateInfo == null)
                    throw new InternalErrorException(_("MSGID_131"));

                // update the cache
                this.AddToCache("plansCacheKey", templateInfo.plans);
                return templateInfo.plans;
            }
        }//prop
    }//class UserWizard
}//namespace

namespace Minonex.CP.siteadmin.users
{

using System;
using System.Collections;

using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Wizard;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.CP.common.widgets.plans;

/// <summary>
/// Summary description for UserWizard_SelectService.
/// </summary>
public class SelectServicesPage : OLDBaseSelectServicesPage
{

    //
    // SelectServicesPage constructor
    // most params get passed to OLDBaseSelectServicesPage.
    // afterwards, we initialize span of this page among
    // other things
    //

    public
    SelectServicesPage( ServiceSelectionWizard wizard) : base(wizard)
    {

        // introduce ourselves, this will be changed later on
        Title = _("MSGID_939");
        Description = _("MSGID_161");

        if (wizard.CurrentPageNumber == 2)
            Navigation = WizardNavigation.Next;
    }//fun

    //
    // PrepareForm() to handle UI stuff
    //
    protected override void
    PrepareForm(LanmeFen.UI.FormTable.FormTable Form)
    {
        Title = _("MSGID_708");
        base.PrepareForm(Form);
    }// fun

}//class
}//namespace

namespace Minonex.CP.siteadmin.users
{

using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Wizard;
using Minonex.CP.common.widgets.plans;
using Minonex.CP.Lib;
using Minonex.WVH;

	/// <summary>
	///
    /// ABOUT: this shows the list of services on the user wizard.  It extends the
    /// choose-based page from siteadmin/site to just add the previously-defined
    /// services.
	///
	/// </summary>
	public class UserSelectServicesPage : SelectServicesPage {

        //
        // This page is not very interesting.  The super class handles most of the issues.
        //
        // FLOW:
        //   constructor called at instantiation time
        //   PrepareForm called at rendering time
        //

		public
        UserSelectServicesPage( ServiceSelectionWizard wizard) : base(wizard)
        {
        }//fun


        protected override void
        PrepareForm(FormTable Form)
        {
            base.PrepareForm(Form);

            // introduce ourselves, this will be changed later on
            Form.Title = _("MSGID_708");

            //
            // if the list of available services is empty,
            // only allow closing the wizard.
            //
            if (this.Wizard.Services.Length == 0)
            {
                Navigation = WizardNavigation.Close;
            }

        }//fun

    }//class
}//namespace /* UserWizard */
