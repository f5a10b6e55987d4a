/*
 * A HelpAnchor with no link or image, whose text is cleared before rendering.
 */
using System;

namespace LanmeFen.UI
{
	public class EmptyHelpAnchor : HelpAnchor
	{
		public EmptyHelpAnchor() : base("", "")
		{
		}
		protected override void OnPreRender(EventArgs e)
		{
			Text = "";
			base.OnPreRender (e);
		}
	}
}
