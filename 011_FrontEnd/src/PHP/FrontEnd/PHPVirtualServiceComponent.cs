/*
 * Connects the PHP component to the host's virtual service component plugin. Its identity comes
 * from CommonDefinitions, and each form factory returns a new AdvancedPHPComponent. Each form
 * pairs a mode with an operation: the site-plan factories use the SitePlan* operations, and the
 * plain factories use Add, Edit or Overview. The EditPage, OverviewPage and Shortcuts properties
 * return null. QuotaObjects declares one quota object.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.PHP {
	/// <summary>
	/// Summary description for PHPVirtualServiceComponent.
	/// </summary>
	public class PHPVirtualServiceComponent : VirtualServiceComponent {
		public PHPVSCConfig Config = null;

		public PHPVirtualServiceComponent() { }

		public override Minonex.WVH.ServiceComponentID PluginID {
			get {
				return
					CommonDefinitions.ServiceComponentID;
			}
		}

		/// <summary>
		/// Each call builds a new form, so no form state is shared between requests. Site-plan
		/// creation pairs Add mode with the SitePlanSave operation.
		/// </summary>
		public override ServiceComponentForm CreateSitePlan() {
			return new AdvancedPHPComponent(ServiceComponentForm.Modes.Add,
				ContextObject.Operation.SitePlanSave );
		}

		/// <summary>
		/// Edit mode is paired with SitePlanEdit so the form knows it edits a site plan rather than
		/// a live service.
		/// </summary>
		public override ServiceComponentForm EditSitePlan() {
			return new AdvancedPHPComponent(ServiceComponentForm.Modes.Edit, 
				ContextObject.Operation.SitePlanEdit );
		}

		public override ServiceComponentForm OverviewSitePlan() {
			return new AdvancedPHPComponent(ServiceComponentForm.Modes.Overview,
				ContextObject.Operation.SitePlanOverview );
		}

		/// <summary>
		/// The non-site-plan factories mirror the site-plan ones, differing only in the operation
		/// passed.
		/// </summary>
		public override ServiceComponentForm CreateForm() {
			return new AdvancedPHPComponent(ServiceComponentForm.Modes.Add, 
				ContextObject.Operation.Add );
		}

		public override ServiceComponentForm EditForm() {
			return new AdvancedPHPComponent(ServiceComponentForm.Modes.Edit, 
				ContextObject.Operation.Edit );
		}

		public override ServiceComponentForm OverviewForm() {
			return new AdvancedPHPComponent(ServiceComponentForm.Modes.Overview, 
				ContextObject.Operation.Overview );
		}

		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentInstance.EditPage"/>
		/// </summary>
		public override string EditPage {
			get {
				return null;
			}
		}

		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentInstance.OverviewPage"/>
		/// </summary>
		public override string OverviewPage {
			get {
				return null;
			}
		}

		/// <summary>
		/// Icon shown on the Component list on Site Plan.
		/// </summary>
		public override string Icon {
			get {
				return "PHP.gif";
			}
		}

		/// <summary>
		/// Define shortcut links that shown on the Overview page
		/// </summary>
		public override ShortcutLink[] Shortcuts {
			get {
				return null;
			}
		}
		/// <summary>
		/// Returns the supported QuotaObjects
		/// </summary>
		public override QuotaObject[] QuotaObjects
		{ 
			get
			{
				// Every read of this property builds a new one-element array, so a caller that
				// changes it does not affect later reads.
				QuotaObject[] QuotaObj = new QuotaObject[1];
				// The two identifier strings and the value 1000 are passed unchanged to the
				// QuotaObject constructor.
				QuotaObj[0] =new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE", 
					"675A434D-5BBC-456a-90FA-CD7FEA4D6509", 
					1000);

				return QuotaObj;
			}
		}
	}
}
