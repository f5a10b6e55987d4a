using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Minonex.CP.Lib.Controls
{
	/// <summary>
	/// How much of a quota is used, as a bar filled in proportion to Used/Total with
	/// its title and figures. The bar turns to its warning look when the use reaches
	/// WarningLevelPercent of the total.
	/// </summary>
	public class ProgressBar : WebControl
	{
		/// <summary>What the title shows: the title alone or with the figures.</summary>
		public enum DisplayStyle
		{
			Short,
			Long
		}

		/// <summary>Where the title goes: above the bar or on its left.</summary>
		public enum LayoutStyle
		{
			Block,
			Inline
		}

		public enum BarSize
		{
			Small,
			Medium,
			Large
		}

		public double Used;
		public double Total;
		public string Title = "";
		public string Units = "";
		public double WarningLevelPercent = 100;
		public DisplayStyle TitleStyle = DisplayStyle.Short;
		public LayoutStyle TitleLayout = LayoutStyle.Block;
		public BarSize Size = BarSize.Small;

		/// <summary>The use in percent of the total, at most 100.</summary>
		public double Percent
		{
			get
			{
				if (Total <= 0)
					return 0;
				return Math.Min(100, Math.Round(Used * 100 / Total));
			}
		}

		public bool IsWarning
		{
			get { return Total > 0 && Used * 100 / Total >= WarningLevelPercent; }
		}

		private int BarWidth
		{
			get
			{
				switch (Size)
				{
					case BarSize.Large:
						return 300;
					case BarSize.Medium:
						return 200;
					default:
						return 100;
				}
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			string title = Title;
			if (TitleStyle == DisplayStyle.Long)
				title = string.Format("{0} {1} / {2} {3}", Title, Used, Total, Units);

			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "2");
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "progressBar");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "subhead");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write(HttpUtility.HtmlEncode(title));
			writer.RenderEndTag();
			if (TitleLayout == LayoutStyle.Block)
			{
				writer.RenderEndTag();
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			}

			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "progressBar-frame");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, BarWidth + "px");
			writer.AddStyleAttribute("border", "1px solid #666666");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, IsWarning ? "progressBar-warning" : "progressBar-used");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Percent + "%");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "10px");
			writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, IsWarning ? "#cc3333" : "#3366cc");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.AddAttribute(HtmlTextWriterAttribute.Class, "text-normal");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write(HttpUtility.HtmlEncode(string.Format("{0} {1} ({2}%)", Used, Units, Percent)));
			writer.RenderEndTag();

			writer.RenderEndTag();
			writer.RenderEndTag();
		}
	}
}
