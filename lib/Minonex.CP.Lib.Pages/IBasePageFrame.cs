using System;
using System.Web.UI.WebControls;

namespace Minonex.CP.Lib.Pages
{
	/// <summary>
	/// The chrome a control-panel page is laid out in. The page base builds it and
	/// hands it to the page's PrepareFrame, which may hide parts of it.
	/// </summary>
	public interface IBasePageFrame
	{
		/// <summary>Where the page's own controls go.</summary>
		Panel Content
		{
			get;
		}

		Panel Footer
		{
			get;
		}
	}
}
