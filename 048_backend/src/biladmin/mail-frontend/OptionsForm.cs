/*
 * Renders the mail component's feature switches as one form table of checkboxes. Each Prepare
 * method builds the same table, sets only its mode and adds it as the form's child control.
 * GetData and SetData later reach that table as Controls[0], so one of the Prepare methods must
 * run first. LoadDefaultData supplies starting values under the same keys as the checkbox rows.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;
namespace Minonex.Services.mail
{
    public class OptionsForm : ServiceComponentForm
    {
		/// <summary>
		/// Set by the caller to say which operation opened the form; isPlan checks it.
		/// </summary>
		public ContextObject.Operation	InvocationContext;

        public OptionsForm(Modes mode) : base (mode)
        {
        }

		/// <summary>
		/// Returns true only for the three services-plan operations (create, edit and detail view);
		/// every other operation gives false.
		/// </summary>
		private bool isPlan()
		{
    		switch (InvocationContext)
			{
				case	ContextObject.Operation.ServicesPlanCreate:
				case	ContextObject.Operation.ServicesPlanEdit:
				case	ContextObject.Operation.ServicesPlanDetailView:
					return true;
				default:
					return false;
			}
		}

        public override string ServiceComponentName
        {
            get
            {
                return CommonDefinitions.LongName;
            }
        }

        public override ServiceComponentID ServiceComponentID
        {
            get
            {
                return new ServiceComponentID(CommonDefinitions.ComponentName, CommonDefinitions.ComponentVersion);
            }
        }

        protected override void PrepareAddForm()
        {
            FormTable Table = PrepareFormTable();
            Table.Mode = FormTableMode.Create;
            this.Controls.Add(Table);
        }

        protected override void PrepareEditForm()
        {
            FormTable Table = PrepareFormTable();
            Table.Mode = FormTableMode.Edit;
            this.Controls.Add(Table);
        }

        protected override void PrepareOverviewForm()
        {
            FormTable Table = PrepareFormTable();
            Table.Mode = FormTableMode.Detail;
            this.Controls.Add(Table);
        }

        FormTable PrepareFormTable()
        {
            FormTable Table = new FormTable();
            Table.HasButtons = false;

            Table.Rows.Add(new SubtitleRow(_("MSGID_MAIL_27EA78A6")));

            Table.Rows.Add(new CheckBoxRow("EnableMailingLists", _("MSGID_MAIL_2E986129")));

            Table.Rows.Add(new CheckBoxRow("EnableDomainAliases", _("MSGID_MAIL_1AA9A9C4")));

            Table.Rows.Add(new CheckBoxRow("EnableDistributionLists", _("MSGID_MAIL_25C3980F")));

            Table.Rows.Add(new CheckBoxRow("EnableSpamFilters", _("MSGID_MAIL_188EE49E")));

            Table.Rows.Add(new CheckBoxRow("EnableUserAliases", _("MSGID_MAIL_3609665D")));

			Table.Rows.Add(new CheckBoxRow("EnableWebAccess", _("MSGID_MAIL_3630FB27")));

            Table.Rows.Add(new CheckBoxRow("EnableForwards", _("MSGID_MAIL_D8111C")));

            Table.Rows.Add(new CheckBoxRow("EnableAutoresponders", _("MSGID_MAIL_8AE22BA")));

            return Table;
        }

		protected override IDictionary GetData()
		{
			// Assumes the table added by a Prepare method is the first child control; the cast
			// throws if some other control sits at index 0.
			FormTable T = (FormTable)Controls[0];
			return T.GetFormProperties();
		}

		protected override void SetData(IDictionary prop)
		{
            FormTable T = (FormTable)Controls[0];
			T.SetFormProperties(prop);
		}


        /// <summary>
        /// Mailing lists and domain aliases start off and the other six features start on; each key
        /// must match a CheckBoxRow ID in PrepareFormTable.
        /// </summary>
        public override IDictionary LoadDefaultData()
        {
                IDictionary data = new Hashtable();
                data["EnableMailingLists"] = false;
				data["EnableDomainAliases"] = false;
				data["EnableDistributionLists"] = true;
				data["EnableSpamFilters"] = true;
                data["EnableUserAliases"] = true;
				data["EnableWebAccess"] = true;
                data["EnableForwards"] = true;
				data["EnableAutoresponders"] = true;
				return data;
        }

    }
}
