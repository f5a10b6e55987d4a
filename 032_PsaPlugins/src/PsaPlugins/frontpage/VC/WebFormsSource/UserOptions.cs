/*
 * Per-user options form for this component in add, edit and overview modes. Each Prepare method
 * builds a FormTable through PrepareFormTable, sets its mode and adds it as the first child
 * control. GetData and SetData later read that table back as Controls[0]. The table gets its
 * single ContentUploader check box only when Constants.APPLIANCE_MODE is true; otherwise it has no
 * rows.
 */
using System.Web.UI;

using VSCBackend = Minonex.WVH.ServiceFrontendPlugin.VirtualServiceComponentBackendWrapper;
using Minonex.CP.debug;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;

using LanmeFen.WVH;
using Minonex.CP.useradmin;
using Minonex.WVH.ServiceFrontendPlugin;
using ServiceComponentID = Minonex.WVH.ServiceComponentID;
using IDictionary = System.Collections.IDictionary;


namespace Minonex.Services.FrontPage {
	public class UserOptions: ServiceComponentForm
	{
		public UserOptions (Modes mode) : base(mode)
		{
		}
		
		public override string ServiceComponentName
		{
			// Display name only, without the version suffix that AdvancedFrontPageComponent adds
			// to its name.
			get { return CommonDefinitions.LongName; }
		}

		public override ServiceComponentID ServiceComponentID
		{
			get{
				return new ServiceComponentID(CommonDefinitions.ComponentName, CommonDefinitions.ComponentVersion);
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

        private FormTable PrepareFormTable()
        {
            FormTable subForm = new FormTable();
            subForm.HasButtons = false;

            // Outside appliance mode no row is added, so the table has no rows.
            if(Minonex.WVH.Constants.APPLIANCE_MODE)
                subForm.Rows.Add(new CheckBoxRow("ContentUploader", @_("MSGID_WVH_2509CB8D")));
            return subForm;
        }


		protected override System.Collections.IDictionary GetData()
		{
			FormTable aSubForm = (FormTable) Controls[0];
			return aSubForm.GetFormProperties();
		}

		protected override void SetData(System.Collections.IDictionary prop)
		{
			FormTable aSubForm = (FormTable) Controls[0];
			aSubForm.SetFormProperties( prop ) ;
		}

        public override IDictionary LoadDefaultData()
        {
            // Supplies no defaults: the Hashtable is empty, so ContentUploader has no starting
            // value even in appliance mode.
            return new System.Collections.Hashtable();
        }
	}
}
