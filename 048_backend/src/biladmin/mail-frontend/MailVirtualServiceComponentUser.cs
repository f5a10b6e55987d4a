/*
 * Describes the mail component for a single user in the admin front end. It reports the shared
 * identity from CommonDefinitions and creates UserOptions forms in create, edit or overview mode
 * with the domain-level VSCConfig. It also builds the parent actions and the user's shortcut links
 * from the feature flags in VSCConfig and Config.
 */
using System.IO;
using System.Collections;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.mail
{
	public class MailVirtualServiceComponentUser : VirtualServiceComponentUser
	{
		public static string ComponentName
		{
			get
			{
				return CommonDefinitions.ComponentName;
			}
		}

		public static string ComponentVersion
		{
			get
			{
				return CommonDefinitions.ComponentVersion;
			}
		}

		public string LongName
		{
			get
			{
				return CommonDefinitions.LongName;
			}
		}

        //user
		public override ServiceComponentID PluginID
		{
			get
			{
				return new ServiceComponentID(ComponentName, ComponentVersion);
			}
		}

        /// <summary>
        /// The three form factories differ only in the mode passed to UserOptions, and all of them
        /// share the same VSCConfig.
        /// </summary>
        public override ServiceComponentForm CreateForm()
        {
            return new UserOptions(ServiceComponentForm.Modes.Create, VSCConfig);
        }

        public override ServiceComponentForm EditForm()
        {
            return new UserOptions(ServiceComponentForm.Modes.Edit, VSCConfig);
        }

        public override ServiceComponentForm OverviewForm()
        {
            return new UserOptions(ServiceComponentForm.Modes.Overview, VSCConfig);
        }


        public override ShortcutLink[] ParentActions
        {
            get
            {
                ArrayList tmpParentActions = new ArrayList();
                // When user aliases are off, no parent action is offered, so callers receive null
                // rather than an empty array.
                if (!VSCConfig.EnableUserAliases)
                {
                    return null;
                }
                   tmpParentActions.Add(new ShortcutLink(_("MSGID_MAIL_33C352C0"), "ListUserAliases.aspx"));
                return (ShortcutLink[]) tmpParentActions.ToArray(typeof(ShortcutLink));
            }
        }

        public override ShortcutLink[] Shortcuts
        {
            get
            {
                // The overview link is always added first, and the forwards and autoresponder
                // links follow only when Config enables them; Config must therefore be set before
                // this property is read.
                ArrayList tmpShortcuts=new ArrayList();
                tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_C3AA40D"), "Overview.aspx"));

                    if (Config.UserEnableForwards)
                        tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_10F46DC9"), "ListUserForwards.aspx"));
                    if (Config.UserEnableAutoresponders)
                        tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_30FADC8A"), "SetupAutoResponder.aspx"));
                    if (tmpShortcuts.Count == 0) {
                        return null;
                    }
                    return (ShortcutLink[]) tmpShortcuts.ToArray(typeof(ShortcutLink));
            }
        }

        public override string Icon
        {
            get
            {
                return "mail.gif";
            }
        }

        public override string OverviewPage
        {
            get
            {
                return null;
            }
        }

        public override string EditPage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Public so the caller can supply the per-user settings that Shortcuts reads.
        /// </summary>
        public mailVSCUConfig Config = null;
		private mailVSCConfig VSCConfig = null;
	}
}
