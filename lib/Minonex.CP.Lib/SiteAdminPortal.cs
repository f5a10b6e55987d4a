using System;
using LanmeFen.UI;
using LanmeFen.UI.Portal;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// A site admin page laid out as a portal of three columns of modules. The page
	/// fills the columns in its PrepareLeftColumn, PrepareCenterColumn and
	/// PrepareRightColumn handlers; SetupCssFiles names its style sheets.
	/// </summary>
	public class SiteAdminPortal : SiteAdminPage
	{
		private PortalFrame m_Portal = new PortalFrame();

		public event EventHandler PrepareLeftColumn;
		public event EventHandler PrepareCenterColumn;
		public event EventHandler PrepareRightColumn;

		public PortalColumn LeftColumn
		{
			get { return m_Portal.LeftColumn; }
		}

		public PortalColumn CenterColumn
		{
			get { return m_Portal.CenterColumn; }
		}

		public PortalColumn RightColumn
		{
			get { return m_Portal.RightColumn; }
		}

		protected override void OnInit(EventArgs e)
		{
			SetupCssFiles();
			base.OnInit(e);
		}

		/// <summary>Adds the portal's own style sheets to CssFiles (the page base adds the standard one).</summary>
		protected virtual void SetupCssFiles()
		{
		}

		public override void RenderForm()
		{
			if (PrepareLeftColumn != null)
				PrepareLeftColumn(this, EventArgs.Empty);
			if (PrepareCenterColumn != null)
				PrepareCenterColumn(this, EventArgs.Empty);
			if (PrepareRightColumn != null)
				PrepareRightColumn(this, EventArgs.Empty);
			Html html = new Html();
			html += m_Portal;
			SetHtml(html);
		}
	}
}
