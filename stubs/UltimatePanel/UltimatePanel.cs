// Stand-in for Karamasoft's UltimatePanel, a commercial navigation panel no registry serves. Only the members
// that the control panel calls: it reads the panel's XML (Panel > Group > Item [> Group > Item ...]) and
// renders each group's items as links, each opening in the item's target or the panel's TargetFrame.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Karamasoft.WebControls
{
	public class UltimatePanel : WebControl
	{
		public string TargetFrame;
		public string PanelSourceXml;

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			if (!Width.IsEmpty)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(PanelSourceXml);
			string css = doc.DocumentElement.GetAttribute("PanelCssClass");
			if (css != "")
				writer.AddAttribute(HtmlTextWriterAttribute.Class, css);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			foreach (XmlNode child in doc.DocumentElement.ChildNodes)
			{
				if (child is XmlElement && child.LocalName == "Group")
					RenderGroup(writer, (XmlElement) child);
			}
			RenderChildren(writer);
			writer.RenderEndTag();
		}

		private void RenderGroup(HtmlTextWriter writer, XmlElement group)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach (XmlNode child in group.ChildNodes)
			{
				XmlElement item = child as XmlElement;
				if (item == null || item.LocalName != "Item")
					continue;
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				string url = item.GetAttribute("URL");
				if (url != "")
				{
					string target = item.GetAttribute("Target");
					if (target == "")
						target = TargetFrame;
					writer.AddAttribute(HtmlTextWriterAttribute.Href, url);
					if (target != null && target != "")
						writer.AddAttribute(HtmlTextWriterAttribute.Target, target);
					writer.AddAttribute(HtmlTextWriterAttribute.Title, item.GetAttribute("ItemToolTip"));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.WriteEncodedText(item.GetAttribute("Caption"));
					writer.RenderEndTag();
				}
				else
				{
					writer.WriteEncodedText(item.GetAttribute("Caption"));
				}
				foreach (XmlNode sub in item.ChildNodes)
				{
					if (sub is XmlElement && sub.LocalName == "Group")
						RenderGroup(writer, (XmlElement) sub);
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}
}
