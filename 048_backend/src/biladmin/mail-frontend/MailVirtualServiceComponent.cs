/*
 * Plugs the mail service into the frontend framework for domains: it reports the shared component
 * ID, hands out an OptionsForm in create, edit or overview mode for both site plans and individual
 * forms, and builds the shortcut links and the quota definition. The shortcut list depends on the
 * Config flags, so Config must be assigned before Shortcuts is read.
 */
using System.IO;
using System.Collections;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.mail
{
	public class MailVirtualServiceComponent : VirtualServiceComponent
	{
		/// <summary>
		/// Read by Shortcuts to decide which optional links appear; it starts out null.
		/// </summary>
		public mailVSCConfig Config = null;

		//this is for domains
		public override ServiceComponentID PluginID
		{
			get
			{
				return CommonDefinitions.ServiceComponentID;
			}
		}

		/// <summary>
		/// The site-plan and form methods all use the one OptionsForm class and differ only in the
		/// mode passed, and each call returns a new form instance.
		/// </summary>
		public override ServiceComponentForm CreateSitePlan()
		{
			return new OptionsForm(ServiceComponentForm.Modes.Create);
		}

		public override ServiceComponentForm EditSitePlan()
		{
			return new OptionsForm(ServiceComponentForm.Modes.Edit);
		}

		public override ServiceComponentForm OverviewSitePlan()
		{
			return new OptionsForm(ServiceComponentForm.Modes.Overview);
		}

        public override ServiceComponentForm CreateForm()
        {
            return new OptionsForm(ServiceComponentForm.Modes.Create);
        }

        public override ServiceComponentForm EditForm()
        {
            return new OptionsForm(ServiceComponentForm.Modes.Edit);
        }

        public override ServiceComponentForm OverviewForm()
        {
            return new OptionsForm(ServiceComponentForm.Modes.Overview);
        }

        public override string EditPage
        {
            get
            {
                return null;
            }
        }

        public override string OverviewPage
        {
            get
            {
                return "Overview.aspx";
            }
        }

        public override string Icon
        {
            get
            {
                return "mail.gif";
            }
        }


            public override ShortcutLink[] Shortcuts
            {
                get
                {
                    // The order of the Add calls is the order of the returned array: Overview
                    // first, then the enabled optional lists, then catch-all last. For example,
                    // with only EnableSpamFilters set, the result holds three links: Overview,
                    // spam filters, catch-all.
                    ArrayList tmpShortcuts=new ArrayList();
                    tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_222564C8"), "Overview.gif", "Overview.aspx","_top"));
                    if (Config.EnableDistributionLists)
                        tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_31728953"), "DistributionLists.gif", "ListDistributionLists.aspx","_top"));
                    if (Config.EnableSpamFilters)
                        tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_33A5855B"), "SpamFilters.gif", "ListSpamFilters.aspx","_top"));
                    if (Config.EnableDomainAliases)
                        tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_2B6C442"), "DomainAliases.gif", "ListDomainAliases.aspx","_top"));
                    if (Config.EnableMailingLists)
                        tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_312E8CC5"), "MailingLists.gif", "ListMailingLists.aspx","_top"));
                tmpShortcuts.Add(new ShortcutLink(_("MSGID_MAIL_32B4C627"), "CatchallUser.gif", "CatchallUser.aspx", "_top"));

                if (tmpShortcuts.Count == 0) {
                    return null;
                }
                return (ShortcutLink[]) tmpShortcuts.ToArray(typeof(ShortcutLink));
            }
        }

        public override QuotaObject[] QuotaObjects
        {
            get
            {
                // QUOTA
                QuotaObject[] TheObjects=new QuotaObject[1];
                // A fresh one-element array is built on each read, so a caller that changes it
                // does not affect later reads.
                TheObjects[0]=new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE",
                     "F1A598E5-D41E-412d-9860-A84BDFA4CA5E", 5000);
                return TheObjects;
            }
        }

	}
}
