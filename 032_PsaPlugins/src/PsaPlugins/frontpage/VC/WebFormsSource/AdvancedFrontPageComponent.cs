/*
 * Builds the settings form for this component that service and domain plans show in add, edit and
 * overview modes. Each Prepare method creates one FormTable through PrepareFormTable, sets its
 * mode and adds it as the only child control. GetData and SetData then reach that table as
 * Controls[0], so a Prepare method has to run before either of them. The InvocationContext given
 * to the constructor decides how the three mail settings are shown: as hyperlink rows for the
 * overview operations, or as editable email and SMTP rows otherwise. LoadDefaultData supplies
 * starting values under the same keys that the rows use.
 */
using Minonex.CP.debug;
using Minonex.WVH;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;

using LanmeFen.WVH;

using Minonex.CP.useradmin;
using Minonex.WVH.ServiceFrontendPlugin;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Minonex.Services.FrontPage 
{
	public class AdvancedFrontPageComponent : ServiceComponentForm
	{
        /// <summary>
        /// Set once by the constructor and read by PrepareFormTable to choose the row types for the
        /// mail settings.
        /// </summary>
        public ContextObject.Operation InvocationContext;
        public AdvancedFrontPageComponent (Modes mode , ContextObject.Operation InvocationContext) : base(mode)
        {
            this.InvocationContext = InvocationContext;
        }
		

		public override string ServiceComponentName
		{
			get {
                // Joins the long name and the version with a colon and passes the result through
                // @_; with ComponentVersion "2.0.0" the string ends in ":2.0.0".
                return @_(CommonDefinitions.LongName + ":" + CommonDefinitions.ComponentVersion.ToString()); 
			}
		}

		public override ServiceComponentID ServiceComponentID
		{
			get
			{
				return CommonDefinitions.ServiceComponentID;
			}
		}


		protected override void PrepareAddForm()
		{
			FormTable aSubForm = PrepareFormTable();
			aSubForm.Mode = FormTableMode.ADD;
			Controls.Add(aSubForm);
		}

		protected override void PrepareEditForm()
		{
			FormTable aSubForm = PrepareFormTable();
			aSubForm.Mode = FormTableMode.EDIT;
			Controls.Add(aSubForm);
		}

		protected override void PrepareOverviewForm()
		{
			FormTable aSubForm = PrepareFormTable();
			aSubForm.Mode = FormTableMode.OVERVIEW;
			Controls.Add(aSubForm);
        }

		protected override System.Collections.IDictionary GetData()
		{
			// Expects the FormTable added by a Prepare method to be the first child control; if no
			// Prepare method has run, Controls is empty and this index throws.
			FormTable aSubForm = (FormTable) Controls[0];
			return aSubForm.GetFormProperties();
		}

		protected override void SetData(System.Collections.IDictionary prop)
		{
			FormTable aSubForm = (FormTable) Controls[0];
			aSubForm.SetFormProperties( prop ) ;
		}


        private FormTable PrepareFormTable()
        {
            FormTable subForm = new FormTable();
            // The inner table draws no buttons of its own.
            subForm.HasButtons = false;
            subForm.Rows.Add(new SubtitleRow(@_("MSGID_WVH_D4930A6")));
            CheckBoxRow ck = new CheckBoxRow("EnableAuthoring", @_("MSGID_WVH_2D2CB2B4"));
            subForm.Rows.Add(ck);

            CheckBoxRow ck2 = new CheckBoxRow("RequireSSL", @_("MSGID_WVH_3999A15C"));
            subForm.Rows.Add(ck2);
            // Overview operations get hyperlink rows, while create and edit operations get
            // EmailRow and SMTPEmailrow inputs. The keys MailReplyTo, MailSender and SMTPHost are
            // the same in both branches, so GetData and SetData use the same field names in every
            // mode.
            if (InvocationContext == ContextObject.Operation.OverviewService || InvocationContext == ContextObject.Operation.OverviewDomain)
            {
                subForm.Rows.Add(new HyperLinkRow("MailReplyTo", @_("MSGID_WVH_3E6D7ED")));
                subForm.Rows.Add(new HyperLinkRow("MailSender", @_("MSGID_WVH_2704E678")));
                subForm.Rows.Add(new HyperLinkRow("SMTPHost", @_("MSGID_WVH_20A62789")));
            }
            else
            {
                TextBoxRow tb1 = new EmailRow("MailReplyTo", @_("MSGID_WVH_3E6D7ED"));
                subForm.Rows.Add(tb1);
                TextBoxRow tb2 = new EmailRow("MailSender", @_("MSGID_WVH_2704E678"));
                subForm.Rows.Add(tb2);
                SMTPEmailrow tb3 = new SMTPEmailrow("SMTPHost", @_("MSGID_WVH_20A62789"));
                subForm.Rows.Add(tb3);
            }
            return subForm;

        }

        /// <summary>
        /// Defaults for a new form: authoring on, SSL not required, and the three mail fields
        /// blank. The keys match the row names built in PrepareFormTable.
        /// </summary>
        public override IDictionary LoadDefaultData()
        {
            Hashtable d = new Hashtable();

            d["EnableAuthoring"] = true;
            d["RequireSSL"] = false;
            d["MailReplyTo"] = "";
            d["MailSender"] = "";
            d["SMTPHost"] = "";
            return d;
        }
	}
}
