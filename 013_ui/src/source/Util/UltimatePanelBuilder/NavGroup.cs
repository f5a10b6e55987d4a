/*
 * Represents a collapsible navigation group that holds an ordered list of child NavItem entries
 * and writes itself and them into the panel XML. CreateXML writes the group's own Item element
 * through the base class and nests a Group element with the open state under it. Each child then
 * writes its Item into that Group in insertion order.
 */
using System.Collections;
using System.Xml;
using System.Web.UI;

namespace LanmeFen.UI.Navigation.UltimatePanelBuilder
{
	/// <summary>
	/// Summary description for NavGroup.
	/// </summary>
	public class NavGroup : NavItem
	{
		private string InitiallyOpen;
		public ArrayList Items;
        public string HtmlContent = "";
		public int Height = -1;

		public NavGroup(string title, bool open) : base(title, null)
		{
			Items = new ArrayList();
			// Group captions are trimmed at 14 characters instead of the default 21.
			TrimmingLength = 14;
			if (open)
				InitiallyOpen = "True";
			else
				InitiallyOpen = "False";
		}

		public NavGroup(string title) : this(title, true) {}

		#region AddItems
		public NavItem AddItem(string title, string url)
		{
			return AddItem(new NavItem(title, url));
		}

		public NavItem AddItem(string title, string url, string target)
		{
			return AddItem(new NavItem(title, url, target));
		}

		public NavItem AddItem(string title, string url, string iconpath, string target)
		{
			return AddItem(new NavItem(title, url, iconpath, target));
		}

		public NavItem AddHeaderItem(string title)
		{
			// Header items have no URL, so only the header styling branch in PrepareItemAttributes
			// applies to them.
			NavItem item = AddItem(title, null);
			item.Header = true;
			return item;
		}

		public NavItem AddItem(NavItem item)
		{
			Items.Add(item);
			return item;
		}
		#endregion AddItems
		public override XmlElement CreateXML(UltimatePanelBuilder pb, XmlDocument doc, XmlElement parent)
		{
			XmlElement itemelem = base.CreateXML(pb, doc, parent);
			XmlElement groupelem = doc.CreateElement("","Group","");
			groupelem.SetAttribute("InitiallyOpen","",InitiallyOpen);
			groupelem.SetAttribute("GroupHeight","", "auto");
                        // HtmlContent is written only when it is non-empty.
                        if (HtmlContent != "")
                                groupelem.SetAttribute("HtmlContent", "", HtmlContent);
			itemelem.AppendChild(groupelem);
			foreach(NavItem item in Items)
			{
				item.CreateXML(pb, doc, groupelem);
			}
			return itemelem;
		}
	}
}
