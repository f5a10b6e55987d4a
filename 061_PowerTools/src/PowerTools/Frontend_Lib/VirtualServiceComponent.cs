/*
 * Registers the power tools plugin with the control panel under PTConstants.ServiceComponentID.
 * The virtual component supplies one quota object, one shortcut to ListPowerTools.aspx, an icon,
 * and six site plan and service forms. Each form is an AdvancedPowerToolsComponent that differs
 * only in its form mode and operation. Each also receives the component id, so its constructor
 * loads the tool list.
 */
using System;
using System.Web.UI;
using Minonex.WVH;
using Minonex.CP;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.ServiceFrontendPlugin.ControlPanel;
using Operation = Minonex.WVH.ServiceFrontendPlugin.ContextObject.Operation;

namespace Minonex.Services.PowerTools.Frontend.Interfaces
{
	public class PTServiceComponentInstance : ServiceComponentInstance 
	{
		public override ServiceComponentID PluginID 
		{
			get 
			{
				return PTConstants.ServiceComponentID;
			}
		}
	}

	public class PTVirtualServiceComponent : VirtualServiceComponent
	{
		public override ServiceComponentID PluginID
		{
			get
			{
				return PTConstants.ServiceComponentID;
			}
		}

		public override QuotaObject[] QuotaObjects
		{
			get 
			{
				// A single quota object built from fixed identifiers and a fixed value; a new
				// array is created on every read.
				QuotaObject[] QuotaObjects = new QuotaObject[1];
				QuotaObjects[0] = 
					new QuotaObject ("A053B184-325C-4f0b-9F45-0A3E095667CE", 
									 "CCC9B113-92ED-434c-9990-DC740C309022", 
									 5000);
				return QuotaObjects;
			}
		}

		public override ShortcutLink[] Shortcuts 
		{
			get 
			{
				ShortcutLink[] shortcut = new ShortcutLink[1];
				shortcut[0] = new ShortcutLink(this._("MSGID_WVH_9E9636B"), "ListPowerTools.gif", "ListPowerTools.aspx", "_top");
				return shortcut;
			}
		}
		
		public override ServiceComponentForm CreateSitePlan()
		{
			// ADD mode makes LoadDefaultData preselect every tool for a new site plan.
			return new AdvancedPowerToolsComponent(ServiceComponentForm.Modes.ADD,
				Operation.CREATE_SITEPLAN,
				ServiceComponentID);
		}

		public override ServiceComponentForm EditSitePlan()	
		{
			return new AdvancedPowerToolsComponent(ServiceComponentForm.Modes.EDIT,
				Operation.EDIT_SITEPLAN,
				ServiceComponentID);
		}

		public override ServiceComponentForm OverviewSitePlan()
		{
			return new AdvancedPowerToolsComponent(ServiceComponentForm.Modes.OVERVIEW,
				Operation.OVERVIEW_SITEPLAN,
				ServiceComponentID);
		}

		public override ServiceComponentForm CreateForm()
		{
			return new AdvancedPowerToolsComponent(ServiceComponentForm.Modes.ADD,
				Operation.GENERIC,
				ServiceComponentID);
		}

		public override ServiceComponentForm EditForm()	
		{
			return new AdvancedPowerToolsComponent(ServiceComponentForm.Modes.EDIT,
				Operation.EDIT,
				ServiceComponentID);
		}

		public override ServiceComponentForm OverviewForm()
		{
			return new AdvancedPowerToolsComponent(ServiceComponentForm.Modes.OVERVIEW,
				Operation.OVERVIEW,
				ServiceComponentID);
		}

		public override String Icon
		{
			get
			{
				return "PowerTools.gif";
			}
		}
	}
}
