/*
 * Collects top-level navigation entries and turns them into an UltimatePanel control.
 * PanelSourceXml builds a fresh XML document on every read: a Panel root with fixed CSS classes,
 * icons and behaviour flags, one Group child, and one Item per added entry, written by that
 * entry's CreateXML. Panel creates a new control on every read and copies ID, TargetFrame, Width
 * and that XML into it. It also adds the server control of each NavControlGroup as a child, so the
 * ServerControl items in the XML can find it by ID. Item IDs come from a static counter, so each
 * build numbers its items with new values.
 */
using System.Collections;
using System.Xml;
using System.Web.UI;
using LanmeFen.UI.Controls;
using Karamasoft.WebControls;

namespace LanmeFen.UI.Navigation.UltimatePanelBuilder
{
	/// <summary>
	/// Summary description for UltimatePanelBuilder.
	/// </summary>
	public class UltimatePanelBuilder
	{
        public string CssFile;
        public string ScriptPath;
        public string ImagePath;
		public string TargetFrame;
		/// <summary>
		/// Read by NavItem to prefix URLs that do not start with a slash or quote.
		/// </summary>
		public string BaseHyperlinkPath;
        /// <summary>
        /// -1 means no width. Any other value makes the panel and group headers 100% wide in the
        /// XML.
        /// </summary>
        public int Width;
        public string ID;

		/// <summary>
		/// Top-level entries in insertion order. They may be plain NavItem, NavGroup or
		/// NavControlGroup objects.
		/// </summary>
		protected ArrayList NavGroups;
		public string BlankLeftIcon = "Item_BlankLeftIcon.gif";
		public string ItemTitleCssClass = "NAV_ItemTitle";

		public UltimatePanelBuilder(string cssfile, string scriptpath, string imagePath)
		{
			NavGroups = new ArrayList();
            CssFile = cssfile;
            ScriptPath = scriptpath;
			ImagePath = imagePath;
			BaseHyperlinkPath = "";
            TargetFrame = "";
            Width = -1;
            ID = "ultimatepanel";
		}
		
		#region Group
		public NavGroup AddGroup(string title)
		{
			// The overload returns the object it was given, so the cast back to NavGroup always
			// succeeds.
			return (NavGroup) AddGroup(new NavGroup(title));
		}

		public NavGroup AddGroup(string title, bool open)
		{
			return (NavGroup) AddGroup(new NavGroup(title, open));
		}

		public NavItem AddGroup(NavItem group)
		{
			NavGroups.Add(group);
			return group;
		}
		#endregion Group
		protected string PanelSourceXml
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(@"<Panel xmlns='http://schemas.karamasoft.com/WebControls/UltimatePanel'></Panel>");
				XmlElement panelelem = doc.DocumentElement;
				//Style
                                panelelem.SetAttribute("CssFile", "", CssFile);
                                panelelem.SetAttribute("ScriptPath", "", ScriptPath);
                                panelelem.SetAttribute("ImagePath", "", ImagePath);
				panelelem.SetAttribute("PanelCssClass","","NAV_Panel");
				panelelem.SetAttribute("GroupHeaderCssClass","","NAV_GroupHeader");
				panelelem.SetAttribute("GroupHeaderOpenCssClass","","NAV_GroupHeaderOpen");
				panelelem.SetAttribute("DisabledGroupHeaderCssClass","","NAV_DisabledGroupHeader");
				panelelem.SetAttribute("DefaultItemCssClass","","NAV_Item");
				panelelem.SetAttribute("DefaultGroupCssClass","","NAV_Group");
				panelelem.SetAttribute("DefaultDisabledItemCssClass","","NAV_DisabledItem");
				panelelem.SetAttribute("DefaultItemOverCssClass","","NAV_ItemOver");
				panelelem.SetAttribute("GroupHeaderLeftIcon","","Panel_Corner_Left.gif");
				panelelem.SetAttribute("GroupHeaderLeftIconOpen","","Panel_Corner_Left.gif");
				panelelem.SetAttribute("GroupHeaderRightIcon","","Panel_Icon_Down.gif");
				panelelem.SetAttribute("GroupHeaderRightIconOpen","","Panel_Icon_Up.gif");
				panelelem.SetAttribute("DefaultLeftIcon","","Item_LeftIcon.gif");
				panelelem.SetAttribute("DefaultLeftIconOver","","Item_LeftIcon.gif");
                if (Width != -1)
                {
                    panelelem.SetAttribute("PanelWidth", "", "100%");
                    panelelem.SetAttribute("GroupHeaderWidth", "", "100%");
                }
				panelelem.SetAttribute("GroupSpacing","","10");
				panelelem.SetAttribute("GroupHeight","","36");
				panelelem.SetAttribute("GroupDrag","","False");
				panelelem.SetAttribute("ClientPersistence","","True");
				panelelem.SetAttribute("DefaultItemOver","","Item");
				panelelem.SetAttribute("MultiGroupOpen","","True");
				panelelem.SetAttribute("AutoFillFrame","","False");
				
				//Groups
				XmlElement groupelem = doc.CreateElement("","Group","");
				// All entries go into this single Group element, one Item each.
				panelelem.AppendChild(groupelem);
				foreach(NavItem group in NavGroups)
				{
					group.CreateXML(this,doc,groupelem);
				}
				return doc.OuterXml;
			}
		}

		protected void RenderGroup()
		{
		}

		public UltimatePanel Panel
		{
			get
			{
				UltimatePanel p = new UltimatePanel();
				p.ID = ID;
				p.TargetFrame = TargetFrame;
				// Reading PanelSourceXml here builds the XML again and advances the shared item ID
				// counter.
				p.PanelSourceXml = PanelSourceXml;
                p.Width = Width;
				foreach(NavItem group in NavGroups)
				{
					// Only NavControlGroup entries carry a server control; the others are
					// described by the XML alone.
					NavControlGroup ctrlgroup = group as NavControlGroup;
					if(ctrlgroup != null)
						p.Controls.Add(ctrlgroup.Control);
				}
				return p;
			}
		}
	}
}
