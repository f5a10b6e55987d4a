using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH;
using LanmeFen.UI.I18N;

namespace Minonex.Services.Urchin {
    /// <summary>
    /// Common Defintions files. Has to be spec'ed correctly, since PSA service layer is using them. If you want to
    /// change these (apart from URL), then make sure to have a matching entrypoint POST please.
    /// </summary>
    public class CommonDefinitions {
        public static string _(string str) {
            return GlobalStrings.GetString(str);
        }

        public static string ComponentName {
            get { return "urchin" ;}
        }
        public static string ComponentVersion {
            get { return "2.0.0" ;}
        }
        public static string LongName {
            get { return _("MSGID_URCHIN4_2C44554");}
        }
        public static ServiceComponentID ServiceComponentID {
            get { return new ServiceComponentID(ComponentName, ComponentVersion); }
        }
        public static string GUID {
            get { return "{D50A6CBA-2C69-43ee-AA28-8F95FB692D9D}" ;}
        }   
    }

    /// <summary>
    /// This class denotes a *default* instance of urchin. THIS IS FOR TEST PURPOSES only, as we will never
    /// use such a glorified singleton object.
    /// </summary>
    public class UrchinComponentInstance : ServiceComponentInstance {
        public UrchinComponentInstance() {}
        public override ServiceComponentID PluginID {
            get { return CommonDefinitions.ServiceComponentID; }
        }
        public override ShortcutLink[] Shortcuts {
            get { return null; }
        }
        public override string Icon {
            get { return "Urchin.gif"; }
        }
        public override string OverviewPage 
        {
            get { return null; }
        }
        public override string EditPage {
            get { return null; }
        }
    }

    /// <summary>
    /// This is the service component for urchin.
    /// </summary>
    public class UrchinVirtualServiceComponent : VirtualServiceComponent {
        public UrchinSvcConfig Config = null;
        public UrchinVirtualServiceComponent() {}

        #region Overrides
        /// <summary>
        /// Overall service component ID. - same as the admp root and backend root and top level host class
        /// in backend class.
        /// </summary>
        public override ServiceComponentID PluginID {
            get { return CommonDefinitions.ServiceComponentID; }
        }
        public override ServiceComponentForm  CreateForm() {
            return null;
        }
        public override ServiceComponentForm EditForm() {
            return null;
        }
        public override ServiceComponentForm OverviewForm() {
            return null;
        }
        public override string EditPage {
            get { return null;}
        }
        public override string OverviewPage {
            get { return "Reports.aspx";}
        }
        public override string Icon {
            get { return "Urchin.gif";}
        }
        public override ShortcutLink[] Shortcuts {
            get { 
                ShortcutLink[] links = new ShortcutLink[1];
                links[0] = new ShortcutLink(_("MSGID_URCHIN4_22CA3CDF"), "Reports.gif", "Reports.aspx", "_top");
                return links;
            }
        }
        public override QuotaObject[] QuotaObjects {
            get {
                QuotaObject[] QO = new QuotaObject[1];
                QO[0] = new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE", "FD496923-D6DA-4389-B762-DC22BB6DEFF1", (double) (1000));
                return QO;
            }
        }
        #endregion
    }
}
