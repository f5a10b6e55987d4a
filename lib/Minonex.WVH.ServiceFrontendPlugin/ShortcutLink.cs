using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// A link a front-end plug-in offers: its text, the image shown with it, the page
	/// it goes to and the window it opens in. Plug-ins give the image and page
	/// relative to their own folder; the control panel reads them resolved
	/// (ShortcutURLs, ParentActionURLs).
	/// </summary>
	public class ShortcutLink
	{
		public string Text;
		public string Image;
		public string Url;
		public string Target;

		public ShortcutLink(string text, string url) : this(text, null, url, null)
		{
		}

		public ShortcutLink(string text, string url, string target) : this(text, null, url, target)
		{
		}

		public ShortcutLink(string text, string image, string url, string target)
		{
			Text = text;
			Image = image;
			Url = url;
			Target = target;
		}
	}
}
