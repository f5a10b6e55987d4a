using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.PHP {
	/// <summary>
	/// Plugin for generic service component to install services.
	/// <seealso cref="ServiceComponentInstance">ServiceComponentInstance</seealso>
	/// <seealso cref="VirtualServiceComponent">VirtualServiceComponent</seealso>
	/// </summary>
	public class PHPComponentInstance : ServiceComponentInstance {
		/// <summary>
		/// <see cref="ServiceComponentInstance.ServiceComponentInstance">ServiceComponentInstance.ServiceComponentInstance</see>
		/// </summary>
		public PHPComponentInstance() : base() {}

		/// <summary>
		/// <see cref="ServiceComponentInstance.PluginID"/>
		/// </summary>
		public override Minonex.WVH.ServiceComponentID PluginID {
			get {
				return
					CommonDefinitions.ServiceComponentID;
			}
		}

		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentInstance.Shortcuts"/>
		/// </summary>
		public override ShortcutLink[] Shortcuts {
			get {
				return null;
			}
		}

		/// <summary>
		/// <see cref="ServiceFrontendPlugin.ServiceComponentInstance.Icon"/>
		/// </summary>
		public override string Icon {
			get {
				return "php.gif";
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
		/// <see cref="ServiceFrontendPlugin.ServiceComponentInstance.EditPage"/>
		/// </summary>
		public override string EditPage {
			get {
				return null;
			}
		}
	}
}
