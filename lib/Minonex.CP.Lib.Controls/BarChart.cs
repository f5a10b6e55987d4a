using System;
using System.Collections;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Minonex.CP.Lib.Controls
{
	/// <summary>
	/// A bar chart of labelled values, in the order they were added: the picture is
	/// drawn by the chart page (common/widgets/BarChartPage.aspx) from the pairs
	/// (label, value) it finds in the cache. The data is kept in the view state, so
	/// the chart survives postbacks.
	/// </summary>
	public class BarChart : WebControl
	{
		public BarChart()
		{
			Width = Unit.Pixel(400);
			Height = Unit.Pixel(200);
		}

		private ArrayList Data
		{
			get
			{
				ArrayList data = ViewState["Data"] as ArrayList;
				if (data == null)
				{
					data = new ArrayList();
					ViewState["Data"] = data;
				}
				return data;
			}
		}

		public void Add(string label, double value)
		{
			Data.Add(new Pair(label, value));
		}

		public void Clear()
		{
			Data.Clear();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			int width = (int) Width.Value;
			int height = (int) Height.Value;
			string key = Guid.NewGuid().ToString();
			Context.Cache.Insert(key, new ArrayList(Data), null, DateTime.Now.AddMinutes(5), Cache.NoSlidingExpiration);

			writer.AddAttribute(HtmlTextWriterAttribute.Src, Globals.ApplicationPath
				+ "/common/widgets/BarChartPage.aspx?width=" + width + "&height=" + height + "&data=" + key);
			writer.AddAttribute(HtmlTextWriterAttribute.Width, width.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Height, height.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();
		}
	}
}
