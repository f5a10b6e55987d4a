using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;

namespace Minonex.CP.siteadmin.frames
{
	/// <summary>
	/// each frame being requested is inherited from the class "PageFrame".
	/// </summary>
	public class left_frame : SiteAdminPage
	{
		/// <summary>
		/// In this method indicate what part of the page can be displayed. Leave the
		/// other visibility paramerter for false. Implemented by inheriting object
		/// <param name="frame">IBasePageFrame object which has the high level definition of the page</param>
		/// <param name="html">The generated HTML goes in here</param>
		/// </summary>
		protected override void PrepareFrame (IBasePageFrame frame, Html html)
		{
			TwoColumnPageFrame baseFrame = (TwoColumnPageFrame)frame;

			// Prepare the header table
			this.PrepareLoginInfo (baseFrame.Login);
			baseFrame.Favorites.Visible = false;
			this.PrepareTaskboxes (baseFrame.TaskBoxes);
			baseFrame.Banner.Visible = false;
			baseFrame.TopNavigation.Visible	= false;
			baseFrame.TopNavigationFiller.Visible = false;
			baseFrame.Content.Visible = false;
			baseFrame.Footer.Visible = false;
		}

		public override void RenderForm ()
		{
			Html ctlHtml = new Html();
			SetHtml (ctlHtml);
		}


		protected override string DefaultTarget
		{
			get
			{
				return "_top";
			}
		}

		protected override void PrepareBannerCanvas (Panel parent)
		{
		}

		protected override void PrepareTopNavigation (Panel parent)
		{
		}

	}
}
