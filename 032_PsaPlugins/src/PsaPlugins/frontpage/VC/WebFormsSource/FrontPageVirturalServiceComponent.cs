/*
 * Service-level component class that gives the framework its forms, pages, shortcuts and quota
 * objects. All six form methods return AdvancedFrontPageComponent, each pairing a form mode with
 * an operation. The site plan methods pass the Domain operations and the plain form methods pass
 * the Service operations. Only the two overview operations make that form show its mail settings
 * as hyperlinks. Config is a public FrontPageVSCConfig field that this class leaves null.
 */
using System;
using Minonex.WVH;
using System.Xml.XPath;
using System.Web.UI;

using VSCBackend = Minonex.WVH.ServiceFrontendPlugin.VirtualServiceComponentBackendWrapper;

using Minonex.CP.debug;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.WVH;
using Minonex.CP.Lib.Pages;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.FrontPage 
{
	/// <summary>
	/// Virtual service component for the FrontPage server extensions.
	/// </summary>
	public class FrontPageVirtualServiceComponent : VirtualServiceComponent
	{
		#region public member
        public FrontPageVSCConfig Config = null;
		#endregion 
		#region properties
		public override ServiceComponentID PluginID
		{
			get
			{
				return CommonDefinitions.ServiceComponentID;
			}
		}

        #region Methods
        #region get component specific forms
        /// <summary>
        /// For example, OverviewSitePlan passes Modes.Overview with OverviewDomain and OverviewForm
        /// passes Modes.Overview with OverviewService. AdvancedFrontPageComponent treats these two
        /// operations alike, so the domain and service forms differ only in the operation they
        /// record.
        /// </summary>
        public override ServiceComponentForm CreateSitePlan()
        {
            return new  AdvancedFrontPageComponent(ServiceComponentForm.Modes.Add, ContextObject.Operation.CreateDomain);
        }

        public override ServiceComponentForm EditSitePlan()
        {
            return new AdvancedFrontPageComponent(ServiceComponentForm.Modes.Edit, ContextObject.Operation.EditDomain);
        }
        public override ServiceComponentForm OverviewSitePlan()
        {
            return new AdvancedFrontPageComponent(ServiceComponentForm.Modes.Overview, ContextObject.Operation.OverviewDomain);
        }

        public override ServiceComponentForm CreateForm()
        {
            return new AdvancedFrontPageComponent(ServiceComponentForm.Modes.Add, ContextObject.Operation.CreateService);
        }

        public override ServiceComponentForm EditForm()
        {
            return new AdvancedFrontPageComponent(ServiceComponentForm.Modes.Edit, ContextObject.Operation.EditService);
        }

        public override ServiceComponentForm OverviewForm()
        {
            return new AdvancedFrontPageComponent(ServiceComponentForm.Modes.Overview, ContextObject.Operation.OverviewService);
        }

        #endregion
        #region Menu Pages
        public override String EditPage
        {
            get { return "configureFPSE.aspx"; }
        }

        public override String OverviewPage
        {
            get { return "overviewFPSE.aspx"; }
        }

        public override string Icon
        {
            get
            {
                return "FrontPage.gif";
            }
        }
        #endregion
        #region Shortcuts
        public override ShortcutLink[] Shortcuts
        {
            get
            {
                // The array is sized for exactly two links and i counts them in, so adding a third
                // link also needs the size raised.
                ShortcutLink[] sclink = new ShortcutLink[2];
                int i = 0;
                // Unlike the links in FrontPageServiceComponentInstance, these also give an icon
                // and the _top frame target.
                sclink[i++] = new ShortcutLink(_("MSGID_WVH_13E478CA"),
                    "overview.gif",
                    "overviewFPSE.aspx", "_top");
                sclink[i++] = new ShortcutLink(_("MSGID_WVH_2E30124"), "configure.gif",
                    "configureFPSE.aspx", "_top");
                return sclink;
            }
        }
        #endregion
        #region Quotas
        public override QuotaObject[] QuotaObjects
        {
            get
            {
                // A single quota object built from two fixed identifier strings and the value
                // 1000.0; a new array is returned on every read.
                return new QuotaObject[]{
                    new QuotaObject("A053B184-325C-4f0b-9F45-0A3E095667CE", "BCC9DC65-4228-4109-97B8-4DA9DE2157C5", 1000.0)
                };
            }
        }
        #endregion
        #endregion
		#endregion
	}
}
