/*
 * A navigation entry whose group content is one server control instead of links. CreateXML nests
 * an open Group holding a single ServerControl Item that names Control.ID, and
 * UltimatePanelBuilder.Panel adds that control to the panel so the ID resolves.
 */
using System;
using System.Xml;
using System.Web.UI;
using LanmeFen.UI.Controls;

namespace LanmeFen.UI.Navigation.UltimatePanelBuilder
{
	/// <summary>
	/// Summary description for NavControlGroup.
	/// </summary>
	public class NavControlGroup : NavItem
	{
		public Control Control;
		public int Height = -1;

		public NavControlGroup(string title, Control cntl) : base(title, null)
		{
			Control = cntl;
		}

		public override XmlElement CreateXML(UltimatePanelBuilder pb, XmlDocument doc, XmlElement parent)
		{
			XmlElement itemelem = base.CreateXML(pb, doc, parent);
			XmlElement ctrlgroupelem = doc.CreateElement("","Group","");
			ctrlgroupelem.SetAttribute("InitiallyOpen","","True");
			// GroupHeight is written only when Height has been changed from -1.
			if (Height != -1)
			{
				ctrlgroupelem.SetAttribute("GroupHeight","",Height.ToString());
			}
			itemelem.AppendChild(ctrlgroupelem);
			XmlElement ctrlelem = doc.CreateElement("","Item","");
			ctrlelem.SetAttribute("Type","","ServerControl");
			ctrlelem.SetAttribute("ServerControlID","",Control.ID);
			ctrlgroupelem.AppendChild(ctrlelem);
			return itemelem;
		}
	}
}
