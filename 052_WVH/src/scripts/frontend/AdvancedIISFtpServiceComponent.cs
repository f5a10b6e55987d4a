/*
 * Builds the advanced FTP settings form as one FormTable for add, edit or overview mode. The rows
 * shown depend on the form mode and on InvocationContext: the port row appears only outside
 * site-plan operations. One of the Prepare*Form methods must run first, because GetData and
 * SetData read the table back as Controls[0]. LoadDefaultData supplies starting values under the
 * same keys the rows use. The nested numeric row and validator enforce a min/max range that always
 * lets 0, an empty field and 21 through.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.msftpsvc
{
	public class AdvancedIISFtpServiceComponent: ServiceComponentForm
	{
		/// <summary>
		/// Checked by isPlan to decide whether the port row is added.
		/// </summary>
		public ContextObject.Operation InvocationContext;
		public AdvancedIISFtpServiceComponent(
			ServiceComponentForm.Modes mode,ContextObject.Operation InvocationContext):base(mode)
		{
			this.InvocationContext = InvocationContext;
		}
		#region 
		public override String ServiceComponentName
		{
			get  { return _("MSGID_WVH_66E1CD6"); }
		}

		public override ServiceComponentID ServiceComponentID
		{
			get	{ return new ServiceComponentID("msftpsvc","1.0");}
		}
		#endregion

		#region Form Specific
		protected override void PrepareAddForm()
		{
			LanmeFen.UI.FormTable.FormTable t=PrepareFormTable();
			t.Mode=FormTableMode.ADD;
			this.Controls.Add(t);
		}
		protected override void PrepareEditForm()
		{
			LanmeFen.UI.FormTable.FormTable t=PrepareFormTable();
			t.Mode=FormTableMode.EDIT;
			this.Controls.Add(t);
		}
		protected override void PrepareOverviewForm()
		{
			LanmeFen.UI.FormTable.FormTable t=PrepareFormTable();
			t.Mode=FormTableMode.OVERVIEW;
			this.Controls.Add(t);
		}
		#region Form creation
		/// <summary>
		/// Returns true only for the create, edit and overview site-plan operations; every other
		/// operation gives false.
		/// </summary>
		private bool isPlan()
		{
			switch(InvocationContext)
			{
				case ContextObject.Operation.CREATE_SITE_PLAN:
				case ContextObject.Operation.EDIT_SITE_PLAN:
				case ContextObject.Operation.OVERVIEW_SITE_PLAN:
					return true;
			}
			return false;
		}
		/// <summary>
		/// Each row id is the dictionary key that GetData returns and that SetData and
		/// LoadDefaultData fill.
		/// </summary>
		private LanmeFen.UI.FormTable.FormTable PrepareFormTable()
		{
			LanmeFen.UI.FormTable.FormTable t=new LanmeFen.UI.FormTable.FormTable();
			t.HasButtons=false;

			// general configuration
			t.Rows.Add(new SubtitleRow(_("MSGID_WVH_38EBF04C")));//General Configuration
			{
				AutoRadioButtonsRow r=new AutoRadioButtonsRow("UserIsolationMode",_("MSGID_WVH_12D6DA9C"));
				r.AddItem(_("MSGID_WVH_1BD49E21"));
				r.AddItem(_("MSGID_WVH_17444605"));
				r.EmbeddedHelpMsg=_("MSGID_WVH_8B0EDFC");
				t.Rows.Add(r);
				t.Rows.Add(new CheckBoxRow("AnonymousConnections",_("MSGID_WVH_2C515F21")));//Allow anonymous Connections
				t.Rows.Add(new InfiniteNumericRow("MaxConnections",_("MSGID_WVH_136823E9"),true));//Maximum Number of Connections
				// Timeout accepts 1 to int.MaxValue, but MyRangeValidator also lets an empty
				// field, 0 and 21 pass.
				MyRangeNumericRow r1=new MyRangeNumericRow("Timeout",_("MSGID_WVH_85EF926"),1,int.MaxValue);// Timeout(sec)
				r1.Unit=LanmeFen.UI.FormTable.Units.PlainText;
				t.Rows.Add(r1);
			} 

			// logfile
			t.Rows.Add(new CheckBoxRow("SiteLogs",_("MSGID_WVH_55B5F5B")));// Log user actions
			DropDownListRow d;
			// In overview mode the LogType row gets a different label than in add or edit mode.
			if(this.Mode==ServiceComponentForm.Modes.OVERVIEW)
				d=new DropDownListRow("LogType",_("MSGID_WVH_87CC68B"));
			else
				d=new DropDownListRow("LogType",_("MSGID_WVH_3312D66E"));
			// The first argument is the value that gets stored, so the LogType default in
			// LoadDefaultData must match this text exactly.
			d.AddItem("W3C Extended Log File Format",_("MSGID_WVH_2E053B06"));
			d.AddItem("Microsoft IIS Log File Format",_("MSGID_WVH_12F684D7"));
			t.Rows.Add(d);

			// ftp site
			if(!isPlan())
			{
				// In overview mode the port subtitle is left out, but the port row itself still
				// shows.
				if(this.Mode!=ServiceComponentForm.Modes.OVERVIEW)
					t.Rows.Add(new SubtitleRow(_("MSGID_WVH_13AA43A1")));//Port
				// The range is 1024 to 65535, yet the validator also accepts 21 and an empty field
				// or 0.
				MyRangeNumericRow r2=new MyRangeNumericRow("FtpPort",_("MSGID_WVH_D63445"),1024,65535);//Port Number
				r2.EmbeddedHelpMsg=_("MSGID_WVH_FDBA296");
				t.Rows.Add(r2);
			}

			// security
			t.Rows.Add(new SubtitleRow(_("MSGID_WVH_341F8631")));//Permissions
			t.Rows.Add(new CheckBoxRow("IISPermRead",_("MSGID_WVH_389464F3")));
			t.Rows.Add(new CheckBoxRow("IISPermWrite",_("MSGID_WVH_90D216")));

			// messages
			t.Rows.Add(new SubtitleRow(_("MSGID_WVH_14F46B04")));//Messages
			TextBoxRow tbr=new TextBoxRow("MessageWelcome",_("MSGID_WVH_51AA544"));//Login Message
			tbr.Rows=3;
			t.Rows.Add(tbr);
			t.Rows.Add(new TextBoxRow("MessageExit",_("MSGID_WVH_ED323B5")));//Logout Message
			t.Rows.Add(new TextBoxRow("MessageMaxClients",_("MSGID_WVH_F4E12F6")));//Maximum Num of Connections Message
			return t;
		}
		#endregion
		protected override IDictionary GetData()
		{
			// The cast expects the FormTable added by a Prepare*Form method to be the first child
			// control.
			LanmeFen.UI.FormTable.FormTable t=(LanmeFen.UI.FormTable.FormTable)Controls[0];
			return t.GetFormProperties();
		}

		protected override void SetData(IDictionary prop)
		{
			LanmeFen.UI.FormTable.FormTable t = (LanmeFen.UI.FormTable.FormTable) Controls[0];
			// Convert.ToInt32 returns 0 for a null value, so a missing FtpPort key or a stored 0
			// both show as an empty field. The caller's dictionary is changed in place.
			if(Convert.ToInt32(prop["FtpPort"])==0)
				prop["FtpPort"]="";
			t.SetFormProperties(prop);
		}

		/// <summary>
		/// No FtpPort default is set here, so the port value has to come from elsewhere.
		/// </summary>
		public override IDictionary LoadDefaultData()
		{
			Hashtable prop = new Hashtable();
			prop["AnonymousConnections"]=false;
			prop["MaxConnections"]=5;
			prop["Timeout"]=900;//seconds
			prop["SiteLogs"]=true;
			prop["LogType"]="W3C Extended Log File Format";
			prop["IISPermRead"]=true;
			prop["IISPermWrite"]=false;
			prop["MessageWelcome"]="";
			prop["MessageExit"]="";
			prop["MessageMaxClients"]="";
			prop["UserIsolationMode"]=0;// no domain isolation
			return prop;
		}

		#endregion


		#region FormFields for FTP
		/// <summary>
		/// Numeric row that overrides AddValidators without calling the base version, so
		/// MyRangeValidator, built from the stored bounds, is the only validator it attaches.
		/// </summary>
		public class MyRangeNumericRow : NumericRow
		{
			private int max;
			private int min;
			public MyRangeNumericRow(string id,string label,int min,int max):this(id,label,min,max,FormTableFlags.NONE)
			{
			}
			public MyRangeNumericRow(string id,string label,int min,int max,FormTableFlags flags):base(id,label,flags)
			{
				this.min = min;
				this.max = max;
			}
			protected override void AddValidators(TableCell cell,System.Web.UI.Control text_control)
			{
				// error message 
				string err_msg = String.Format(_("MSGID_WVH_F9F9096"),Label);
				// create our validator
				MyRangeValidator v = new MyRangeValidator(text_control,err_msg,min,max);
				cell.Controls.Add(v);
			}
		}

		public class MyRangeValidator : IntegerValidator
		{
			private int min;
			private int max;

			private string usertxt;
			public MyRangeValidator(System.Web.UI.Control c,string textmsg,int min,int max):base(c,textmsg)
			{
				this.min = min;
				this.max = max;
				this.usertxt=textmsg;
			}
			/// <summary>
			/// First the base integer check must pass; an empty value counts as 0, and 0 or 21 are
			/// accepted before the range check. For example, with FtpPort bounds 1024–65535, 80
			/// fails, while 21, 2121 and an empty field all pass. With Timeout, 0 passes even
			/// though the minimum is 1.
			/// </summary>
			protected override bool EvaluateIsValid()
			{
				long temp=0;
				string internal_temp=GetControlValidationValue(ControlToValidate);
				if (base.EvaluateIsValid()==true)
				{
					if (internal_temp=="")
					{
						internal_temp="0";
					}
					try
					{
						// The value is parsed as a 64-bit integer, so values above int.MaxValue
						// reach the range check and fail it there. Anything beyond the long range
						// lands in the catch block below.
						temp = Convert.ToInt64(internal_temp);
					}
					catch (Exception)
					{
						this.ErrorMessage = String.Format(_("MSGID_327E4AAB"),this.usertxt,
						                                  this.min, this.max);
						return false;
					}
					if(temp==21 || temp==0)
					{
						return true;						
					}
					if (temp < min || temp > max)
					{
						this.ErrorMessage = String.Format(_("MSGID_327E4AAB"),this.usertxt,
						                                  this.min, this.max);
						return false;
					}
					return true;
				}
				// If the base integer check fails, the result is false and the ErrorMessage set by
				// the base validator is left in place.
				return false;
			}
		}
		#endregion
	}
}
