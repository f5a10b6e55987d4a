using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.DbClient;
using LanmeFen.UI.FormTable;
using RangeValidator = LanmeFen.UI.FormTable.RangeValidator;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.rm
{
	public class PoolForm : FormTable
	{

		#region Properties
		public bool DisableDefaultEdit 
		{
			get
			{
				return _disableDefaultEdit;
			}
			set
			{
				_disableDefaultEdit = value;
			}
		}

		private bool _disableDefaultEdit = false;
		#endregion

		protected override void OnInit(EventArgs e)
		{
			TextBoxRow r = new TextBoxRow("PoolName", _("MSGID_1035"), FormTableFlags.mandatory); //Name of the pool
			r.StringLenValidationRequired = true;
			r.StringLenMin = 0;
			r.StringLenMax = 128;

			if (Mode != FormTableMode.View) 
			{ 
				r.EmbeddedHelpMsg = _("MSGID_388B14C4"); //Pool name should be unique and cannot be edited once created
			}

			//Name of the pool
			Rows.Add(r);
			
			//Description of the pool
			Rows.Add(new TextBoxRow("PoolDesc", _("MSGID_535"))); //Description
			
			//Indicates whether the pool is the default one
			WarningCheckBoxRow dr = new WarningCheckBoxRow("IsDefault", _("MSGID_842")); //Set as the Default Pool
			dr.WarningMsg = _("MSGID_589"); //WARNING: Please check if all the resources in the default pool are assigned to other pools else some services may not work properly
			if (DisableDefaultEdit) dr.EditStyle = FormTableRowStyle.enabledDisabled;

			if (Mode != FormTableMode.View)
			{
				dr.EmbeddedHelpMsg = _("MSGID_1DE1E235"); //This option is valid only if the IP (Internet Protocol) resource is assigned to some other pool
			}

			Rows.Add(dr);

			WarningRow wr = new WarningRow("WarningLevel", _("MSGID_862")); //Warning Level
			wr.Unit = Units.percent;
			if (Mode != FormTableMode.View)
			{
				wr.EmbeddedHelpMsg = _("MSGID_198180A8"); //This warning level is usually set lower than the limit level for the ISPManager to generate alerts before the resource becomes unavailable to some of the services
			}

			Rows.Add(wr);
		}
		
		public void LoadForm()
		{
			SortedList initial = new SortedList();
			initial["PoolName"] = "";
			initial["PoolDesc"] = "";
			initial["IsDefault"] = false;
			initial["WarningLevel"] = 80;

			SetFormProperties(initial);
		}

		public void LoadForm(PoolData info)
		{
			SortedList initial = new SortedList();
			initial["PoolName"] = info.name;
			initial["IsDefault"] = info.isDefault;
			initial["PoolDesc"] = info.description;
			initial["WarningLevel"] = info.warningLevel;

			SetFormProperties(initial);
		}
		        
		public PoolData GetData() 
		{
			PoolData info = new PoolData();

			IDictionary formData = GetFormProperties();

			info.name = (string) formData["PoolName"];
			info.description = (string) formData["PoolDesc"];
			info.isDefault = (bool) formData["IsDefault"];
			info.warningLevel = (formData["WarningLevel"] == null) ? null : (double?) formData["WarningLevel"];

			return info;
		}
		
		public PoolData GetData(PoolData olddata)
		{
			IDictionary formData = GetFormProperties();

			olddata.name = (string) formData["PoolName"];
			olddata.description = (string) formData["PoolDesc"];
			if (!olddata.isDefault) // Don't allow the user to change the default pool
			{
				olddata.isDefault = (bool) formData["IsDefault"];
			}
			olddata.warningLevel = (formData["WarningLevel"] == null) ? null : (double?) formData["WarningLevel"];

			return olddata;
		}
	}

	public class WarningRow : NumericRow
	{
		public WarningRow(string id, string label)
			: base(id, label, true, FormTableFlags.none)
		{
		}

		public WarningRow(string id, string label, FormTableFlags flags)
			: base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			
			string errmsg = "Invalid value for numeric field: " + Label;
			RangeValidator RenderControl = new LanmeFen.UI.FormTable.RangeValidator(text_control, errmsg,
				1, 100);
			RenderControl.ErrorMessage = errmsg;

			cell.Controls.Add(RenderControl);
		}
	}
}
