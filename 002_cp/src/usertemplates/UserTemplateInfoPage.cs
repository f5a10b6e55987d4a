/*
 * First step of the user template wizard, collecting the template's name and description. The base
 * page owns the form; PrepareForm only sets a heading and adds the two rows.
 */
using System.Collections;
using System.Resources;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using Minonex.WVH;
using Minonex.CP.Lib;
using Minonex.CP.common.widgets.plans;


namespace Minonex.CP.siteadmin.usertemplates
{
    public class UserTemplateInfoPage : BaseTemplateInfoPage
	{
        public UserTemplateInfoPage(string id, TreeNode t, Hashtable data) : base(id, t, data)
        {
        }
        
        public override void Initialize(Hashtable initData)
        {
            Title = _("MSGID_476"); // "Basic Information"
            Description = _("MSGID_523"); // "Enter basic information below."
        }
        
        protected override void PrepareForm(FormTable Form)
        {
            Form.Title = _("MSGID_433"); // "User Information"
            // The row names name and description match the rows of UserOverviewForm, which the
            // summary step fills from this step's data.
            Form.Rows.Add(
                new TextBoxRow(
                    "name",
                    _("MSGID_1168"), // "User Template Name"
                    FormTableFlags.AutoPostBack,
                    true
                )
            );
            Form.Rows.Add(new TextBoxRow("description",_("MSGID_535"))); // "Description"
        }
    }
}
