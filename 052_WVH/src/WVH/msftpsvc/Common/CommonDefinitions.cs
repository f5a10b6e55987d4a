/*
 * Holds the fixed identity of the msftpsvc service component. It supplies the name and version, a
 * ServiceComponentID built from them, and a localized long name that the _ helper fetches through
 * GlobalStrings.
 */
using LanmeFen.UI.I18N;

using Minonex.WVH;

namespace Minonex.Services.msftpsvc
{
    public class CommonDefinitions
    {
        public static string _(string str)
        {
            return GlobalStrings.GetString(str);
        }
        
        public static string ComponentName
        {
            get { return "msftpsvc"; }
        }

        public static string ComponentVersion 
        {
            get { return "2.0.0"; }
        } 

        public static ServiceComponentID ServiceComponentID
        {
            get 
            {
                // A new ServiceComponentID is built on every read rather than cached, so callers
                // each get their own instance.
                ServiceComponentID ServiceID = new
                    ServiceComponentID(ComponentName, ComponentVersion);
                return ServiceID;
            }
        }

        public static string LongName
        {
            get
            {
                return _("MSGID_WVH_16B4625A");
            }
        }
    }
}
