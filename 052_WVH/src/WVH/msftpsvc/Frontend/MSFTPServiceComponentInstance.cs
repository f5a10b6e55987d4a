/*
 * Plugs the msftpsvc component into the service frontend by overriding ServiceComponentInstance's
 * identity, icon, page and shortcut members. Name and version repeat the values in
 * CommonDefinitions. PluginID and m_ID each build a fresh ServiceComponentID from them on every
 * read. The overview and configure page names appear both as page properties and as the two
 * shortcut targets, so renaming a page means changing both places.
 */
using System.Collections;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.msftpsvc
{
    // Class that represents the MSFTP Service Component instance. 

    public class MSFTPServiceComponentInstance : ServiceComponentInstance
    {
        public static string ComponentName
        {
            get { return "msftpsvc"; }
        }

        public static string ComponentVersion
        {
            get { return "2.0.0"; }
        }
        
        #region LongName

        public string LongName
        {
            get
            {
                return _("MSGID_WVH_16B4625A");
            }
        }

        #endregion LongName
        
        #region Constructor

        public MSFTPServiceComponentInstance():base()
        {}

        #endregion Constructor

        #region PluginID
        public override Minonex.WVH.ServiceComponentID PluginID
        {
            get
            {
                return new ServiceComponentID(ComponentName, ComponentVersion);
            }
        }
        #endregion

        #region m_ID

        public static ServiceComponentID m_ID
        {
            get 
            {
                ServiceComponentID ServiceID = new
                    ServiceComponentID(ComponentName, ComponentVersion);
                return ServiceID;
            }
        }

        #endregion m_ID
       
        #region Shortcuts

        public override ShortcutLink[] Shortcuts
        {
            get
            {
                // In appliance mode this returns null rather than an empty array, so callers must
                // handle null.
                if (Constants.APPLIANCE_MODE)
                    return null;

                ArrayList shortcuts = new ArrayList();
                shortcuts.Add(new ShortcutLink(
                    _("MSGID_WVH_C5C2B1F"),
                    "overviewMSFTPSVC.aspx"));
                shortcuts.Add(new ShortcutLink(
                    _("MSGID_WVH_1771E888"),
                    "configureMSFTPSVC.aspx"));
                // ToArray with a type yields a ShortcutLink[] typed as Array, hence the cast.
                return (ShortcutLink[])shortcuts.ToArray(
                    typeof(ShortcutLink));
            }
        }

        #endregion Shortcuts

        #region Icon

        public override string Icon
        {
            get
            {
                return "files.gif";
            }
        }

        #endregion Icon

        #region Pages

        public override string OverviewPage
        {
            get
            {
                return "overviewMSFTPSVC.aspx";
            }
        }

        public override string EditPage
        {
            get
            {
                return "configureMSFTPSVC.aspx";
            }
        }
        #endregion Pages

    }
}
