/*
 * Shows a mail domain's settings from a mailVSCConfig: a count, the feature checkboxes and, when
 * web access is on, a link built from a URL the caller supplies. OnInit adds the rows and LoadForm
 * fills them, both reading the config passed to the constructor. Both check EnableWebAccess, so
 * the URL row and its value appear together or not at all.
 */
using System;
using System.Collections;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;

namespace Minonex.Services.mail
{
    public class maildomainOverviewForm : FormTable
    {
        /// <summary>
        /// Set once by the constructor; OnInit and LoadForm both dereference it, so it must not be
        /// null.
        /// </summary>
        private mailVSCConfig vscconfig;
        public maildomainOverviewForm(mailVSCConfig config)
        {
            vscconfig = config;
        }

        protected override void OnInit(EventArgs e)
        {
            //QUOTA
            Rows.Add(new SubtitleRow(_("MSGID_MAIL_3234406")));
            // The row ID "MaxUsers" must match the key that LoadForm fills.
            InfiniteNumericRow quotaRow = new InfiniteNumericRow("MaxUsers", _("MSGID_MAIL_32820457"));
            quotaRow.EditStyle = FormTableRowStyle.Editable;

            Rows.Add(quotaRow);

            Rows.Add(new SubtitleRow(_("MSGID_MAIL_27EA78A6")));

            CheckBoxRow mailinglists = new CheckBoxRow ("EnableMailingLists", _("MSGID_MAIL_1C17AC44"));
            mailinglists.EditStyle = FormTableRowStyle.Editable;
            Rows.Add(mailinglists);

            CheckBoxRow domainalias = new CheckBoxRow ("EnableDomainAliases", _("MSGID_MAIL_EFF6097"));
            domainalias.EditStyle = FormTableRowStyle.Editable;
            Rows.Add(domainalias);

            CheckBoxRow distll = new CheckBoxRow ("EnableDistributionLists", _("MSGID_MAIL_7726AD4"));
            distll.EditStyle = FormTableRowStyle.Editable;
            Rows.Add(distll);

            CheckBoxRow spamfilter = new CheckBoxRow ("EnableSpamFilters", _("MSGID_MAIL_327D5C40"));
            spamfilter.EditStyle = FormTableRowStyle.Editable;
            Rows.Add(spamfilter);

            CheckBoxRow useralias = new CheckBoxRow ("EnableUserAliases", _("MSGID_MAIL_3296818D"));
            useralias.EditStyle = FormTableRowStyle.Editable;
            Rows.Add(useralias);

            CheckBoxRow forwards = new CheckBoxRow ("EnableForwards", _("MSGID_MAIL_BED574F"));
            forwards.EditStyle = FormTableRowStyle.Editable;
            Rows.Add(forwards);

            CheckBoxRow autor = new CheckBoxRow ("EnableAutoresponders", _("MSGID_MAIL_F24A155"));
            autor.EditStyle = FormTableRowStyle.Editable;
            Rows.Add(autor);

            CheckBoxRow webrow = new CheckBoxRow ("EnableWebAccess", _("MSGID_MAIL_E3C43E6"));
            webrow.EditStyle = FormTableRowStyle.Editable;
            Rows.Add(webrow);

            // The URL row exists only when web access is enabled, matching the condition in
            // LoadForm that supplies its value.
            if (vscconfig.EnableWebAccess)
            {
                TextBoxRow weburl = new TextBoxRow ("URL", _("MSGID_MAIL_34E31A17"));
                weburl.EditStyle = FormTableRowStyle.Editable;
                // Encoding is turned off so the anchor markup built in LoadForm renders as a link
                // instead of as literal text.
                weburl.EncodeHtml = false;
                Rows.Add(weburl);
            }

            HasButtons=false;

        }

        public void LoadForm(String url)
        {
            // Keys are the row IDs from OnInit; a SortedList throws on a duplicate key, so each
            // key may be added only once.
            SortedList tmpHash = new SortedList();
            tmpHash.Add("MaxUsers", vscconfig.CurrentUsersCount);

            tmpHash.Add("EnableMailingLists", vscconfig.EnableMailingLists);
            tmpHash.Add("EnableDomainAliases", vscconfig.EnableDomainAliases);
            tmpHash.Add("EnableDistributionLists", vscconfig.EnableDistributionLists);
            tmpHash.Add("EnableSpamFilters", vscconfig.EnableSpamFilters);
            tmpHash.Add("EnableUserAliases", vscconfig.EnableUserAliases);
            tmpHash.Add("EnableForwards", vscconfig.EnableForwards);
            tmpHash.Add("EnableAutoresponders", vscconfig.EnableAutoresponders);
            tmpHash.Add("EnableWebAccess", vscconfig.EnableWebAccess);
            if (vscconfig.EnableWebAccess)
                tmpHash.Add("URL", "<a href="+url+" target=new><u>"+url+"</u></a>");
            SetFormProperties(tmpHash);
        }
    }
}
