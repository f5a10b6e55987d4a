/*
 * Supplies the mail admin pages with paged forward-address data and a set of small form controls.
 * EmailForwardListData turns a ForwardAddress array into one-page DataViews whose single
 * "ForwardAddress" column feeds the EmailForwardList fliplist, which adds a delete action to each
 * row. Each form class adds its rows in OnInit and reads values back from GetFormProperties by the
 * same row ID, so a row ID and its getter's key must stay identical. VacationMessageForm and
 * CatchallUserForm also push values in through SetFormProperties, mapping an AutoResponder object
 * or a user name onto the form's keys.
 */
using System;
using System.Data;
using System.Collections;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;
using DataSource = LanmeFen.DataSource;

namespace Minonex.Services.mail
{
    /// <summary>
    /// Adapts a ForwardAddress array to the paged DataSource that the fliplist reads.
    /// </summary>
    public class EmailForwardListData : DataSource
    {
        //
        // member variables
        //
        public ForwardAddress[] m_EmailForwardList;

        //
        // public methods
        //

        public EmailForwardListData(ForwardAddress[] EmailForwardList)
        {
            m_EmailForwardList = EmailForwardList;
        }

        //
        // DataSource overridable methods
        //
        public override int ItemCount
        {
            get
            {
                // A null array throws on Length and is caught, so a missing list reads as zero
                // items instead of failing the page.
                try
                {
                    return m_EmailForwardList.Length;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Builds a fresh table holding only the requested page; with a page size of 10 and 25
        /// addresses, page 2 gives start 20 and end min(30, 25) = 25, so rows 20 to 24.
        /// </summary>
        public override DataView GetPage(int page)
        {
            DataTable tmpdatatable = new DataTable("Fliplist Data Table");
            tmpdatatable.Columns.Add(new DataColumn("ForwardAddress", typeof(string)));

            // Math.Max keeps a negative page number from producing a negative start index.
            int pageStart = Math.Max(0, page * m_PageSize);
            // Clamping to ItemCount stops the last partial page from reading past the array; a
            // page beyond the end leaves start above end, so the loop adds no rows and an empty
            // view is returned.
            int pageEnd = Math.Min(pageStart + m_PageSize, ItemCount);

            for (int i = pageStart; i < pageEnd; i++)
            {
                System.Data.DataRow tmprow = tmpdatatable.NewRow();
                // The column name must match the "ForwardAddress" column the fliplist binds to in
                // EmailForwardList.OnInit.
                tmprow["ForwardAddress"] = m_EmailForwardList[i].EmailAddress;
                tmpdatatable.Rows.Add(tmprow);
            }

            return tmpdatatable.DefaultView;
        }
    }

    /***************************************************************************/

    public class EmailForwardList : Fliplist
    {
        protected override void OnInit(EventArgs e)
        {
            ID = "emailforwards";
            Title = _("MSGID_MAIL_20225F4F");

            // Binds the fliplist to the "ForwardAddress" column produced by
            // EmailForwardListData.GetPage.
            AddColumn("ForwardAddress", _("MSGID_MAIL_34B57795"), true, false, false);

            // Required columns with actions
            ActionsColumn actionsCol = new ActionsColumn("ForwardAddress");
            // Each row gets a delete action keyed by its forward address, and the resulting
            // command is handed to ParentCommandHandler rather than handled in this class.
            actionsCol.Actions += new LanmeFen.UI.Fliplist.Action(ActionType.Delete);
            actionsCol.Command += new CommandEventHandler(this.ParentCommandHandler);
            actionsCol.ItemStyle.Width = new Unit(120, UnitType.Pixel);
            AddColumn(actionsCol);
        }
    }

    /***************************************************************************/

    public class EmailForwardForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new EmailRow("forward", _("MSGID_MAIL_3938C5D4"), FormTableFlags.Required));
        }

        /// <summary>
        /// Reads back the value of the "forward" row added in OnInit; the key must match that row
        /// ID.
        /// </summary>
        public String GetForward()
        {
            return (string) GetFormProperties()["forward"];
        }
    }

    /***************************************************************************/

    public class VacationMessageForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new CheckBoxRow("autoresponderonoff", _("MSGID_MAIL_3AFECAE3")));

            TextBoxRow subjectRow=new TextBoxRow("subject", _("MSGID_MAIL_437DE57"));
            Rows.Add(subjectRow);

            TextBoxRow messageRow=new TextBoxRow("message", _("MSGID_MAIL_297EAA50"));
            messageRow.Rows=5;
            Rows.Add(messageRow);
        }

        // LoadForm
        public void LoadForm (AutoResponder autoResponder)
        {
            // Keys match the row IDs added in OnInit and take the AutoResponder fields one to one;
            // mapAutoResponderData reverses this mapping with the same three keys.
            SortedList tmpHash = new SortedList();
            tmpHash.Add("autoresponderonoff", autoResponder.bAutoResponder);
            tmpHash.Add("subject", autoResponder.AutoResponderSubject);
            tmpHash.Add("message", autoResponder.AutoResponderMessage);
            SetFormProperties(tmpHash);
        }

        // mapAutoResponderData
        public AutoResponder mapAutoResponderData()
        {
            AutoResponder autoResponder = new AutoResponder();
            IDictionary tmpHash = GetFormProperties();
            // The unboxing cast requires the checkbox entry to be a bool; a missing or non-bool
            // value makes it throw.
            autoResponder.bAutoResponder = (bool) tmpHash["autoresponderonoff"];
            autoResponder.AutoResponderSubject = (string) tmpHash["subject"];
            autoResponder.AutoResponderMessage = (string) tmpHash["message"];
            return autoResponder;
        }
    }

    /***************************************************************************/

    public class UserAliasForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new TextBoxRow("useralias", _("MSGID_MAIL_172CFD8E"), FormTableFlags.Required));
        }

        public String GetUserAlias()
        {
            return (string) GetFormProperties()["useralias"];
        }
    }

    /***************************************************************************/

    public class DomainAliasForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new FQDNRow("domainalias", _("MSGID_MAIL_2E7231FF"), FormTableFlags.Required));
        }

        public String GetDomainAlias()
        {
            return (string) GetFormProperties()["domainalias"];
        }
    }

    /***************************************************************************/

    public class DistributionListForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new UsernameRow("distributionlist", _("MSGID_MAIL_3B1701C5"), FormTableFlags.Required));
        }

        public String GetDistributionList()
        {
            return (string) GetFormProperties()["distributionlist"];
        }
    }

    /***************************************************************************/

    public class DistributionListMemberForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new EmailRow("distributionlistmember", _("MSGID_MAIL_14366DA0"), FormTableFlags.Required));
       }

        public String GetDistributionListMember()
        {
            return (string) GetFormProperties()["distributionlistmember"];
        }
    }

    /***************************************************************************/

    public class MailingListForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new UsernameRow("mailinglistname", _("MSGID_MAIL_3239D6E7"), FormTableFlags.Required));
        }

        public String GetMailingListName()
        {
            return (string) GetFormProperties()["mailinglistname"];
        }
    }

    /***************************************************************************/

    public class MailingListMemberForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            // The two getters below read by these same IDs, "MailingListMemberEmail" and
            // "MailingListMemberName", so renaming a row means renaming its getter's key too.
            Rows.Add(new EmailRow("MailingListMemberEmail", _("MSGID_MAIL_2B636B2F"), FormTableFlags.Required));
            Rows.Add(new TextBoxRow("MailingListMemberName", _("MSGID_MAIL_2B759458"), FormTableFlags.Required));
        }

        public String GetMailingListMemberName()
        {
            return (string) GetFormProperties()["MailingListMemberName"];
        }

        public String GetMailingListMemberEmail()
        {
            return (string) GetFormProperties()["MailingListMemberEmail"];
        }

    }

    public class SpamFilterForm : FormTable
    {
        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new TextBoxRow("spamfilteraddress", _("MSGID_MAIL_1A4337B8"), FormTableFlags.Required));
        }

        public String GetSpamFilterAddress()
        {
            return (string) GetFormProperties()["spamfilteraddress"];
        }

    }

    public class CatchallUserForm : FormTable
    {
        /// <summary>
        /// Value shown in the catch-all row; it is set only by the constructor and used when OnInit
        /// seeds the form.
        /// </summary>
        private string strUser = null;
        public CatchallUserForm(string strName) {
            strUser = strName;
        }
        protected override void OnInit(EventArgs e)
        {
            EmailRow row = new EmailRow("catchalluser", _("MSGID_MAIL_364412BC"), FormTableFlags.Required);
            // The row is made not editable, so the user sees the seeded value rather than typing
            // one.
            row.EditStyle = FormTableRowStyle.NotEditable;
            Rows.Add(row);
            SortedList tmpHash = new SortedList();
            tmpHash.Add("catchalluser", strUser);
            SetFormProperties(tmpHash);
        }
        /// <summary>
        /// Overridden with an empty body and no base call, so the base pre-render step does not run
        /// for this form.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
        }
        public String GetCatchallUser () {
            return (string) GetFormProperties()["catchalluser"];
        }
        /// <summary>
        /// Replaces the form's catch-all value; the parameter shadows the strUser field, which is
        /// left unchanged.
        /// </summary>
        public void LoadForm(string strUser)
        {
	        SortedList tmpHash = new SortedList();
	        tmpHash.Add("catchalluser", strUser);
	        SetFormProperties(tmpHash);
        }
    }
}
