/*
 * Builds the web hosting service form for adding, editing or viewing a service or a plan, and
 * moves its values in and out. Each Prepare*Form override builds one FormTable through
 * PrepareFormTable, sets the table's mode and adds it as a child control. GetData and SetData
 * later reach that same table through Controls[0], so one Prepare method must run before either is
 * called. Which rows appear depends on the form Mode, on whether the invocation context is a plan,
 * and on Globals.IsAppliance. LoadDefaultData supplies starting values under the same row keys.
 */
using System;
using System.Collections;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.Utility;

namespace Minonex.Services.WebHosting.Frontend
{
	public class WebHostingForm : ServiceComponentForm
	{
		/// Defines the action for which this form is invoked
		public ContextObject.Operation InvocationContext;

		/// Plugin config.
		public WebHostingConfig Config;

		/// definition for which this form is invoked
		private Boolean isPlan()
		{
			// Only these three operations count as plans; any other operation is treated as a
			// service, which adds service-only rows and makes quota fields required.
			switch (InvocationContext)
			{
			case ContextObject.Operation.ServerPlanCreate:
			case ContextObject.Operation.ServerPlanModify:
			case ContextObject.Operation.ResellerPlanCreate:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// This constructor leaves Config null, and PrepareFormTable reads Config for appliance
		/// service forms in Add or Modify mode, so those forms need the three-argument constructor.
		/// </summary>
		public  WebHostingForm(Modes mode, ContextObject.Operation InvocationContext) : 
			base(mode)
		{
			this.InvocationContext=InvocationContext ;
		}

		public  WebHostingForm(Modes mode, ContextObject.Operation InvocationContext, WebHostingConfig Config) : 
			base(mode)
		{
			this.InvocationContext = InvocationContext;
			this.Config = Config;
		}

		public override String  ServiceComponentName
		{
			get { return CommonDefinitions.LongName; }
		}
	
		public override ServiceComponentID ServiceComponentID
		{
			get { return CommonDefinitions.PluginID; }
		}

		protected override void PrepareAddForm()
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.Add;
			this.Controls.Add(formTable);
		}

		protected override void PrepareEditForm()
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.Modify;
			this.Controls.Add(formTable);
		}

		protected override void PrepareOverviewForm()
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.View;
			this.Controls.Add(formTable);
		}

		/// <summary>
		/// Row keys become the dictionary keys that GetData returns and SetData fills, so a renamed
		/// key must also change in SetData and LoadDefaultData.
		/// </summary>
		private FormTable PrepareFormTable()
		{
			FormTable formTable = new FormTable();
			formTable.HasButtons = false;
	        
			if (!isPlan())
			{	        
				/// For 5.0 launch, 
				/// appliace mode: Service can only be IP based (not dedicate 		     
				/// Multihomed mode: both IP-based and dedicated range are valid 				

				if (Mode == Modes.Overview || Mode == Modes.Modify)
				{									
					// SetData converts the stored IsIpbased value to an int before the table is
					// filled.
					AutoRadioButtonsRow typeSelection = new AutoRadioButtonsRow("IsIpbased", _("MSGID_WVH_28C90EB0"));
					typeSelection.AddItem(_("MSGID_WVH_18C0B803"));
					typeSelection.AddItem(_("MSGID_WVH_2857E6D5"));
					formTable.Rows.Add(typeSelection);							
				}

				if (Mode == Modes.Modify)
				{							
					formTable.Rows.Add(new TextBoxRow("ip", _("MSGID_WVH_7AC9FFE")));					
				}

				// The notification label is chosen by Config.IsIpbased, so Config must be set on
				// this path.
				if (Mode == Modes.Add && Globals.IsAppliance)
				{
					// If service cannot be created, webpro service will return error message and not send notification
					String msg;
					if (!Config.IsIpbased)
						msg = _("MSGID_WVH_23F8EAE9");
					else
						msg = _("MSGID_WVH_2B9184E7");

					CheckBoxRow notificationOption = new CheckBoxRow("ChangeIPNotification", msg);
					notificationOption.EmbeddedHelpMsg = _("MSGID_WVH_87033E4");
					formTable.Rows.Add(notificationOption);
				}
			}

			// Outside appliance mode, only edit and view forms show the NAS choice and the NAS
			// text row; add forms skip both.
			if (!Globals.IsAppliance && Mode != Modes.Add)
			{
				AutoRadioButtonsRow typeSelection = new AutoRadioButtonsRow("IsNASbased", _("MSGID_WVH_B698F15"));
				typeSelection.AddItem(_("MSGID_WVH_153F63B6"));
				typeSelection.AddItem(_("MSGID_WVH_D0964FA"));
				formTable.Rows.Add(typeSelection);
		
				formTable.Rows.Add(new TextBoxRow("NAS", _("MSGID_WVH_1FF710D8")));
			}

			if (Globals.IsAppliance && !isPlan())
			{
				// The IP selection row shows in Add and Overview mode, and in Modify mode only
				// when Config.IsIpbased is true. For example, Modify with IsIpbased false skips
				// it.
				Boolean modifyVisualValues = true;

				//for service edit action, hide the ipbased service due to 5.0.7 only
				if (Mode == Modes.Modify && !Config.IsIpbased)
				{
					modifyVisualValues = false;
				}
				if (modifyVisualValues)
				{
					// options for range of IPs for multi-homed service creation
					AutoRadioButtonsRow ipSelection = new AutoRadioButtonsRow("IPSelection", _("MSGID_WVH_38D4309F"));
					ipSelection.AddItem(_("MSGID_WVH_104214A1"));
					ipSelection.AddItem(_("MSGID_WVH_418AB51"));
					formTable.Rows.Add(ipSelection);				
				}

                // Modify mode already got a TextBoxRow keyed "ip" from the non-plan block above,
                // so this IPRow is added only in the other modes and the key never appears twice.
                if (Mode != Modes.Modify)
                {
                    IPRow ip = new IPRow("ip", _("MSGID_WVH_457FFC8"));
                    formTable.Rows.Add(ip);
                }
			}

			InfiniteNumericRow bandwidthQuota = new InfiniteNumericRow("BandwidthQuota", _("MSGID_WVH_C7F8F07"), true);
			// Services must give a bandwidth quota, while plans may leave it empty; disk quota and
			// max users below follow the same rule.
			if (!isPlan())
			{
				bandwidthQuota.Required = true;
			}
			bandwidthQuota.Unit = Units.MegaBytesPerMonth;
			formTable.Rows.Add(bandwidthQuota);

			// The start day is limited to 1 through 31, and LoadDefaultData fills it with today's
			// day, for example 15 on the fifteenth.
			RangeNumericRow bcsd = new RangeNumericRow("BillingCycleStartDay", _("MSGID_WVH_188C9092"), 1, 31);
			bcsd.EmbeddedHelpMsg = _("MSGID_WVH_1D18B7CB");
			if (!isPlan())
			{
				bcsd.Required = true;
			}
			else
			{
				bcsd.Required = false;
			}
			
			formTable.Rows.Add(bcsd);

			CheckBoxRow bandwidthActionSendMail = new CheckBoxRow("BandwidthActionSendMail", _("MSGID_WVH_217C5BCF"));
			formTable.Rows.Add(bandwidthActionSendMail);

			CheckBoxRow bandwidthActionStopOrganization = new CheckBoxRow("BandwidthActionStopOrganization", _("MSGID_WVH_34DE7200"));
			formTable.Rows.Add(bandwidthActionStopOrganization);

			// The cap option shows only on appliance add forms for a service, and only when
			// Config.BandwidthCapped is already true.
			if (Globals.IsAppliance && !isPlan() && Mode == Modes.Add && Config.BandwidthCapped)
			{
				CheckBoxRow bandwidthCapped = new CheckBoxRow("BandwidthCapped", _("MSGID_WVH_1A0C450"));
				formTable.Rows.Add(bandwidthCapped);
			}
			
			InfiniteNumericRow diskQuota = new InfiniteNumericRow("DiskQuota", _("MSGID_WVH_28762B6F"), true);
			if (!isPlan())
			{
				diskQuota.Required = true;
			}
			diskQuota.Unit = Units.MegaBytes;
			formTable.Rows.Add(diskQuota);

			InfiniteNumericRow maxUsers = new InfiniteNumericRow("MaxUsers", _("MSGID_WVH_179BD15E"), true);
			if (!isPlan())
			{
				maxUsers.Required = true;
			}
			formTable.Rows.Add(maxUsers);

			return formTable;
		}

		protected override IDictionary GetData()
		{
			// This cast works only because the Prepare methods add the FormTable as the first
			// control.
			FormTable formTable = (FormTable) this.Controls[0];
			return formTable.GetFormProperties();
		}

		protected override void SetData(IDictionary prop)
		{
			FormTable formTable = (FormTable) this.Controls[0];
			//// Converting bool to int
			if (prop.Contains("IsIpbased"))
			{
				// Convert.ToInt32 turns true into 1 and false into 0; IPSelection and IsNASbased
				// below get the same conversion.
				prop["IsIpbased"] = Convert.ToInt32(prop["IsIpbased"]);
			}
			if (prop.Contains("IPSelection"))
			{
				prop["IPSelection"] = Convert.ToInt32(prop["IPSelection"]);
			}
			//// Converting bool to int
			if (prop.Contains("IsNASbased"))
			{
				prop["IsNASbased"] = Convert.ToInt32(prop["IsNASbased"]);
			}

			formTable.SetFormProperties(prop);
		}

		/// <summary>
		/// Default values for the web hosting service fields.
		/// </summary>
		/// <returns>Table of default field values</returns>
		public override IDictionary LoadDefaultData()
		{
			Hashtable dataBag=new Hashtable();
			// These numbers are read in the row units: megabytes per month for bandwidth and
			// megabytes for disk.
			dataBag["BandwidthQuota"] = 1024;
			dataBag["DiskQuota"] = 25;
			dataBag["BillingCycleStartDay"] = DateTime.Now.Day;
			dataBag["BandwidthActionSendMail"] = true;
			dataBag["BandwidthActionStopOrganization"] = false;
			dataBag["MaxUsers"] = 5;

			return dataBag;
		}
	}
}
