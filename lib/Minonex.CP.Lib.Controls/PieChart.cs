/*
 * Collects named values and turns them into slices when rendering. The slice array is cached under
 * a fresh GUID for five minutes. The control then emits a one-row table: an img whose address
 * carries the pie's width, height, edge thickness and that key, so the chart page can fetch the
 * slices. Beside it goes a legend cell with a colour swatch and a rounded percentage for each
 * slice.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Minonex.CP.Lib.Controls
{
	/// <summary>
	/// A pie chart of named values: the picture, drawn by the chart page
	/// (common/widgets/PieChartPage.aspx) from the slices it finds in the cache,
	/// beside a legend of each name with its share. chartWidthPercentage is the part
	/// of the width the pie takes, thicknessPercentage the part of the height its
	/// edge takes.
	/// </summary>
	public class PieChart : WebControl
	{
		/// <summary>
		/// Slice colours are cycled by index, so the ninth slice reuses the first colour.
		/// </summary>
		private static readonly Color[] Colors = new Color[]
		{
			Color.FromArgb(51, 102, 204), Color.FromArgb(220, 57, 18), Color.FromArgb(255, 153, 0),
			Color.FromArgb(16, 150, 24), Color.FromArgb(153, 0, 153), Color.FromArgb(0, 153, 198),
			Color.FromArgb(221, 68, 119), Color.FromArgb(102, 170, 0)
		};

		private int m_Width;
		private int m_Height;
		/// <summary>
		/// Kept index-aligned with m_Values; Add is the only writer of both.
		/// </summary>
		private ArrayList m_Names = new ArrayList();
		private ArrayList m_Values = new ArrayList();

		public double chartWidthPercentage = 1.0;
		public double thicknessPercentage = 0.0;

		public PieChart(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>A chart of the dictionary's values, named by their keys.</summary>
		public PieChart(int width, int height, IDictionary data) : this(width, height)
		{
			foreach (DictionaryEntry entry in data)
				Add(entry.Key.ToString(), Convert.ToDouble(entry.Value));
		}

		public void Add(string name, double value)
		{
			m_Names.Add(name);
			m_Values.Add(value);
		}

		/// <summary>The slices: each value's share of their sum.</summary>
		public Pie[] Pies
		{
			get
			{
				double total = 0;
				foreach (double value in m_Values)
					total += value;
				Pie[] pies = new Pie[m_Values.Count];
				for (int i = 0; i < pies.Length; i++)
				{
					// Values 30 and 10 give a total of 40 and shares 0.75 and 0.25. A zero or
					// negative total makes every share 0 instead of dividing by it.
					double share = total > 0 ? (double) m_Values[i] / total : 0;
					pies[i] = new Pie((string) m_Names[i], share, Colors[i % Colors.Length]);
				}
				return pies;
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			Pie[] pies = Pies;
			// With width 400 and chartWidthPercentage 0.5, the pie image is 200 wide, leaving the
			// rest of the table to the legend. Thickness is likewise a fraction of the height, and
			// is 0 by default.
			int chartWidth = (int) Math.Round(m_Width * chartWidthPercentage);
			int thickness = (int) Math.Round(m_Height * thicknessPercentage);
			string key = Guid.NewGuid().ToString();
			// Each render uses a new key with absolute expiry, so the image must be requested
			// within five minutes.
			Context.Cache.Insert(key, pies, null, DateTime.Now.AddMinutes(5), Cache.NoSlidingExpiration);
			string src = Globals.ApplicationPath + "/common/widgets/PieChartPage.aspx?width=" + chartWidth
				+ "&height=" + m_Height + "&thickness=" + thickness + "&data=" + key;

			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Width, m_Width.ToString());
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.AddAttribute(HtmlTextWriterAttribute.Src, src);
			writer.AddAttribute(HtmlTextWriterAttribute.Width, chartWidth.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Height, m_Height.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.AddAttribute(HtmlTextWriterAttribute.Valign, "middle");
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			foreach (Pie pie in pies)
			{
				writer.AddStyleAttribute("background-color", ColorTranslator.ToHtml(pie.color));
				writer.AddStyleAttribute("padding-left", "10px");
				writer.AddStyleAttribute("margin-right", "4px");
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				writer.RenderEndTag();
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "text-normal");
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				// Each share is rounded on its own, so three equal slices each read 33% and the
				// legend need not sum to 100.
				writer.Write(HttpUtility.HtmlEncode(pie.name + " " + Math.Round(pie.percentage * 100) + "%"));
				writer.RenderEndTag();
				writer.Write("<br>");
			}
			// Closes the legend cell; the next two close the row and the table.
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
	}
}
