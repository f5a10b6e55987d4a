/*
 * Describes one navigation link or header and writes it as an Item element of the panel XML, with
 * caption, tooltip, target, URL and icon attributes. Subclasses extend CreateXML by nesting their
 * own content under the element it returns.
 */
using System;
using System.Xml;
using System.Web.UI;
using LanmeFen.UI.Controls;
using Karamasoft.WebControls;

namespace LanmeFen.UI.Navigation.UltimatePanelBuilder
{
	/// <summary>
	/// Summary description for NavItem.
	/// </summary>
	public class NavItem
	{
		/// <summary>
		/// Shared by all instances and never reset, so every written element gets a new number
		/// (Item0, Item1 and so on) across all builds.
		/// </summary>
		static int itemId;

		public string Iconpath;
		public string Title;
        public int TrimmingLength = 21;
		public string Url;
		public string Target;
		public bool Header;

		public NavItem(string title, string url) : this(title, url, null) { }

		public NavItem(string title, string url, string target)
		{
			Title = title;
			Url = url;
			Header = false;
			Target = target;
		}

		public NavItem(string title, string url, string iconpath, string target)
		{
			Title = title;
			Url = url;
			Iconpath = iconpath;
			Header = false;
			Target = target;
		}

		/// <summary>
		/// creation of the ultimate panel 
		/// requires it to have only one group
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="parent"></param>
		public virtual XmlElement CreateXML(UltimatePanelBuilder pb, XmlDocument doc, XmlElement parent)
		{
			XmlElement itemelem = doc.CreateElement("","Item","");
			PrepareItemAttributes(pb, itemelem);
			parent.AppendChild(itemelem);			
			return itemelem;
		}

		protected virtual void PrepareItemAttributes(UltimatePanelBuilder pb, XmlElement item)
		{
			item.SetAttribute("ID", "", string.Format("Item{0}",itemId++));
			item.SetAttribute("Caption","",TrimmedTitle);
			if (!Header) item.SetAttribute("ItemToolTip","",Title);
			if (Target != null) item.SetAttribute("Target","",Target);
			if (Url != null && Url != "")
			{
				string url;
                // Paths starting with '/' or a single quote are kept unchanged. Others are joined
                // to BaseHyperlinkPath, so "app" and "page.aspx" give "app/page.aspx".
                if (Url[0] == '/' || Url.StartsWith("'"))
				{
					url = Url;
				}
				else
				{
					url = pb.BaseHyperlinkPath;
					if (url != "" && url.Substring(url.Length-1, 1) != "/") url += "/";
					url += Url;
				}
				item.SetAttribute("URL", url);
				string iconpath = "";
				if (Iconpath != null) 
					iconpath = Iconpath.Substring(0, Iconpath.LastIndexOf("/")+1)+"m"+Iconpath.Substring(Iconpath.LastIndexOf("/")+1);
				item.SetAttribute("LeftIcon","",iconpath);
				item.SetAttribute("LeftIconOver","",iconpath);
				item.SetAttribute("LeftIconSelect","",iconpath);
			}
			if(Header)
			{
				// Header items use the builder's title class for both normal and hover state, and
				// they get no tooltip.
				item.SetAttribute("ItemOverCssClass","",pb.ItemTitleCssClass);
				item.SetAttribute("ItemCssClass","",pb.ItemTitleCssClass);
				string iconpath = "";
				if (Iconpath != null) 
					iconpath = Iconpath.Substring(0, Iconpath.LastIndexOf("/")+1)+"m"+Iconpath.Substring(Iconpath.LastIndexOf("/")+1);
				item.SetAttribute("LeftIcon","",iconpath);
				item.SetAttribute("LeftIconOver","",iconpath);
				item.SetAttribute("LeftIconSelect","",iconpath);
			}
		}

		public string TrimmedTitle
		{
			get
			{
				// Longer titles keep TrimmingLength-2 characters plus "..", so the result is
				// exactly TrimmingLength long. With a limit of 21, a 25-character title becomes 19
				// characters followed by "..".
				if (Title.Length > TrimmingLength)
					return Title.Substring(0,TrimmingLength-2) + "..";
				return Title;
			}
		}
	}
}
