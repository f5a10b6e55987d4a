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
		protected override CommandBar Menu
		{
			get { return CommandGlobals.ISPAdminControlPanel; }
		}
	}
}
