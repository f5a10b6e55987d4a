using System;
using Minonex.CP.Lib.Commands;
using Minonex.CP.Lib.Pages;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// The base of the ISP and reseller administrators' pages (the ispadmin area),
	/// shown with the ISP admin menu.
	/// </summary>
	public class ISPAdminPage : NavBaseForm
	{
		/// <summary>The global search box shown above the page's content.</summary>
		protected GlobalSearchBox searchControl = new GlobalSearchBox();

		protected override CommandBar Menu
		{
			get { return CommandGlobals.ISPAdminControlPanel; }
		}

		protected override void PrepareFrame(IBasePageFrame frame, LanmeFen.UI.Html html)
		{
			frame.Content.Controls.AddAt(0, searchControl);
			base.PrepareFrame(frame, html);
		}
	}
}
