/*
 * Holds the fixed identity of the w3svc component: its name, its version and its localized long
 * name. It also has a helper that looks message IDs up through GlobalStrings.
 */
using System;
using LanmeFen.UI.I18N;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.w3svc
{
    public class CommonDefinitions
    {
        #region Component Info

        public static string _(String str)
        {
            return GlobalStrings.GetString(str);
        }

        public static string ComponentName
        {
            get { return "w3svc"; }
        }

        public static string ComponentVersion
        {
            get { return "2.0.0"; }
        }

        public static string LongName
        {
            get { return _("MSGID_WVH_681ABA0"); }
        }

        public static ServiceComponentID ServiceComponentID
        {
            get
            {
                // A new ID object is built on each read from the fixed name and version.
                return new ServiceComponentID(ComponentName, ComponentVersion);
            }
        }

        #endregion
    }
}
