/*
 * Serves a bar chart as a GIF. BarChartPage reads width, height and a cache key from the query
 * string, takes the IList stored under that key, and removes it so the data renders once. It then
 * adds a BarChartImage, which draws onto a bitmap of that size during pre-render and writes the
 * GIF straight into the response. DrawChart needs numRows, rowHeight, colWidth, cap, _barArea and
 * the fonts to hold values before OnPreRender runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;

using Minonex.CP.Lib.Controls;

namespace Minonex.CP.common.widgets
{
	/// <summary>
	/// Summary description for BarChartPage.
	/// </summary>
	public class BarChartPage : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		protected override void CreateChildControls()
		{
			// Convert.ToInt32 gives 0 for a missing parameter and throws FormatException for
			// non-numeric text.
			int width = Convert.ToInt32(this.Page.Request.QueryString["width"]);
			int height = Convert.ToInt32(this.Page.Request.QueryString["height"]);
			string dataKey = this.Page.Request.QueryString["data"];

			IList data = this.Page.Cache.Get(dataKey) as IList;
			// A missing entry, or one that is not an IList, leaves the page with no child
			// controls.
			if (data == null)
			{
				return;
			}
			this.Page.Cache.Remove(dataKey);
						
			this.Controls.Add(new BarChartImage(width, height, data));
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

	internal partial class BarChartImage : WebControl
	{
		public string FontFamily;
		public double unit;
		public Color barcolor;
		public double barPortion;
		
		private int numCols;
		private int numRows;
		private int colWidth;
		private int rowHeight;
		private double cap;
		private Graphics graphics;
		private int width, height;
		protected IList _data;
		private const int _minFontSize = 7;
		private const int _defaultFontSize = 10;
		private Font _xFont, _yFont;
		private int _xTextAreaHeight;
		private Rectangle _barArea;
		
		/// <summary>
		/// Returns the smallest power of ten not below max/10, so ten grid steps cover max. For max
		/// 250: log10(25) = 1.40, ceiling 2, unit 100. For max 80 the unit is 10.
		/// </summary>
		private double CalculateUnit(double max)
		{
			double a = Math.Ceiling(Math.Log10(max/10));
			return Math.Pow(10, a);
		}
		
		protected override void OnPreRender(EventArgs e)
		{
			Page.Response.ContentType = "image/gif";

			Bitmap oGraphBMP = new Bitmap(width, height);
			graphics = Graphics.FromImage(oGraphBMP);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			
			//set background image white
			graphics.FillRectangle(Brushes.White, 0, 0, this.width+42, this.height);

			DrawChart();

			oGraphBMP.Save(Page.Response.OutputStream, ImageFormat.Gif);

			graphics.Dispose();
			oGraphBMP.Dispose();
		}
		
		private void DrawChart()
		{
			Pen p = new Pen(Brushes.Black);
			Point orign = new Point(_barArea.Left, _barArea.Bottom);
			graphics.DrawLine(p, new Point(orign.X, 0), orign);
			graphics.DrawLine(p, orign, new Point(this.width, orign.Y));

			p = new Pen(Brushes.LightGray);

			// Draws numRows+1 gridlines upward from the axis, labelled unit*r. Each label ends
			// near 10% of the width, shifted left by its length times the font size: width 400,
			// label "200" and size 8 give 40-24 = 16. It never starts left of 1.
			for (int r = 0; r <= numRows; r++)
			{
				int j = _barArea.Bottom-(rowHeight*r);
				graphics.DrawLine(p, new Point(orign.X, j), new Point(this.width, j));
				
				string tmp = (unit*r).ToString();
				int xLocation = Convert.ToInt32(Convert.ToInt32(this.width*0.1)-(tmp.Length*(_yFont.Size)));
				if (xLocation < 1)
				{
					xLocation = 1;
				}
				graphics.DrawString(tmp, _yFont, Brushes.Black, 
					new Point(xLocation, (int)(j-this._yFont.Size/2)));
			}

			int b;
			// The bar takes barPortion of the column and is centred by an offset of
			// (colWidth-b)/2.
			b = (int)(colWidth * barPortion);
			
			for (int index = 0; index < _data.Count; index++)
			{
				// Each item must be a Pair of a string label and a boxed double; other types fail
				// these casts.
				Pair pair = (Pair) _data[index];
				string x = (string) pair.First;
				double y = (double) pair.Second;

				int i = orign.X + colWidth * index;
				// Height scales the value against cap: a bar area 200 high with y 50 and cap 100
				// gives k 100, so the top xx sits 100 pixels above the bottom.
				int k =(int)((_barArea.Height * y)/ cap);
				Rectangle f1 = new Rectangle();
				int xx = this._barArea.Bottom - k;
				f1.X = i+(colWidth-b)/2 ;
				f1.Y = xx;
				f1.Width = b;
				f1.Height = k;
				
				graphics.FillRectangle(new SolidBrush(this.barcolor), f1);
				graphics.DrawRectangle(new Pen(Brushes.Black), f1);
				
				string tmp;
				int xLocation;

				// The value goes just above the bar top and the category just below the axis at
				// xx+k+1. Both are centred by an estimated text width and clamped to the column's
				// left edge.
				tmp = y.ToString();
				xLocation = (int)(colWidth-tmp.Length*this._xFont.Size)/2;
				if (xLocation < 0)
				{
					xLocation = 0;
				}
				graphics.DrawString(tmp, this._xFont, Brushes.Black,
					new Point(i + xLocation, xx-(int)(this._xFont.Size)-1));
				
				tmp = x;
				xLocation = (int)(colWidth-tmp.Length*this._xFont.Size)/2;
				if (xLocation < 0)
				{
					xLocation = 0;
				}
				graphics.DrawString(tmp, this._xFont, Brushes.Black,
					new Point(i + xLocation, xx + k + 1));
			}
		}
	}
}
