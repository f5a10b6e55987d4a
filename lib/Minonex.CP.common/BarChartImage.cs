using System;
using System.Collections;
using System.Drawing;
using System.Web.UI;

namespace Minonex.CP.common.widgets
{
	/// <summary>
	/// The other half of the bar chart drawn by BarChartPage: it lays the chart out for the
	/// image's size and the (label, value) pairs it is given, in the fields that DrawChart reads.
	/// </summary>
	internal partial class BarChartImage
	{
		public BarChartImage(int width, int height, IList data)
		{
			this.width = width;
			this.height = height;
			this._data = data;
			FontFamily = "Verdana";
			barcolor = Color.SteelBlue;
			barPortion = 0.6;

			double max = 0;
			foreach (Pair pair in data)
			{
				max = Math.Max(max, (double) pair.Second);
			}
			unit = max > 0 ? CalculateUnit(max) : 1;
			numRows = Math.Max(1, (int) Math.Ceiling(max / unit));
			cap = unit * numRows;
			numCols = Math.Max(1, data.Count);

			int fontSize = Math.Max(_minFontSize, Math.Min(_defaultFontSize, height / 25));
			_xFont = new Font(FontFamily, fontSize);
			_yFont = new Font(FontFamily, fontSize);
			_xTextAreaHeight = fontSize * 2;

			// the y axis' labels end at a tenth of the width; the value over the highest bar needs a line
			int left = (int) (width * 0.1) + fontSize;
			int top = fontSize * 2;
			rowHeight = Math.Max(1, (height - top - _xTextAreaHeight) / numRows);
			colWidth = Math.Max(1, (width - left) / numCols);
			_barArea = new Rectangle(left, top, colWidth * numCols, rowHeight * numRows);
		}
	}
}
