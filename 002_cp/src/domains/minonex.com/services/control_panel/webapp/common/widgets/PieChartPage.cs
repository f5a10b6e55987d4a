/*
 * Serves a pie chart with a raised look as a GIF. PieChartPage reads size, thickness and a cache
 * key from the query string, takes the Pie array stored under that key, removes it, and adds a
 * PieChartImage. Each slice sits on an ellipse chartWidth wide and height-thickness tall. Slice
 * angles are worked out on a circle and mapped onto the ellipse by GetEllipseAngle. Slices are
 * painted from the left edge both over the top and round the bottom, so those nearest the front
 * come last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.CP.Lib.Controls;

namespace Minonex.CP.common.widgets
{
	/// <summary>
	/// Summary description for PieChartPage.
	/// </summary>
	public class PieChartPage : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		protected override void CreateChildControls()
		{
			int width = Convert.ToInt32(this.Page.Request.QueryString["width"]);
			int height = Convert.ToInt32(this.Page.Request.QueryString["height"]);
			int thickness = Convert.ToInt32(this.Page.Request.QueryString["thickness"]);
			string dataKey = this.Page.Request.QueryString["data"];

			// Only a missing entry is checked. Any other stored type makes the cast below throw
			// InvalidCastException.
			object data = this.Page.Cache.Get(dataKey);
			if (data == null)
			{
				return;
			}
			this.Page.Cache.Remove(dataKey);
						
			Minonex.CP.Lib.Controls.Pie[] pies = (Minonex.CP.Lib.Controls.Pie[]) data;
			this.Controls.Add(new PieChartImage(width, height, thickness, pies));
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

	internal class PieChartImage : WebControl
	{
		private Graphics graphics;
		//real width and height of pie chart
		private int width, height, chartWidth, legendWidth;
		private int thickness;
		private Pie[] pies;

		public PieChartImage(int width, int height, int thickness, 
			Pie[] pies)
		{
			this.width = width;
			this.height = height;
			this.thickness = thickness;

			this.chartWidth = width;
			this.legendWidth = width - this.width;
			this.pies = pies;
		}

		protected override void OnPreRender(EventArgs e)
		{
			Page.Response.ContentType = "image/gif";

			Bitmap oGraphBMP = new Bitmap(width, height);
			graphics = Graphics.FromImage(oGraphBMP);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			//set background image white
			graphics.FillRectangle(new SolidBrush(Color.White), 0, 0, chartWidth, height);

			DrawPieChart();

			oGraphBMP.Save(Page.Response.OutputStream, ImageFormat.Gif);

			graphics.Dispose();
			oGraphBMP.Dispose();
		}

		private void DrawPieChart()
		{
			// GDI+ measures degrees clockwise from the positive x axis: -180 is left, -90 top, 0
			// right, 90 bottom. The ctrl angles run on the circle, the others on the ellipse.
			int x = 0;
			int y = 0;

			int sweepAngle;
			int ctrlSweepAngle;
			int ctrlStartAngle = -180;
			int startAngle = -180;
			int ctrlEndAngle;
			int endAngle;
			int i;
			
			// Walks slices clockwise from the left edge until one would end past the bottom.
			// Slices ending above the horizontal axis are drawn flat. With fractions 0.25, 0.25,
			// 0.5: slice 0 spans -180 to -90 flat, slice 1 spans -90 to 0 with thickness, and
			// slice 2 would end at 180, so the loop stops with i = 2.
			for (i=0; i<pies.Length; i++)
			{
				Pie pie = pies[i];

				//draw chart from left to right
				sweepAngle = (int)Math.Round(pie.percentage * 360);
				ctrlEndAngle = ctrlStartAngle+sweepAngle;
				endAngle = GetEllipseAngle(ctrlEndAngle);
				ctrlSweepAngle = endAngle-startAngle;

				if (startAngle == 90 || endAngle > 90)
				{
					break;
				}

				if (endAngle >= 0)
				{
					DrawPie(pie.color, x, y, chartWidth, height - thickness, startAngle, ctrlSweepAngle, this.thickness);
				}
				else
				{
					DrawPie(pie.color, x, y, chartWidth, height - thickness, startAngle, ctrlSweepAngle, 0);
				}

				startAngle = endAngle;
				ctrlStartAngle = ctrlEndAngle;
			}
	
			//draw chart from right to left
			endAngle = 180;
			ctrlEndAngle = 180;
			for (int j=pies.Length-1; j>=i; j--)
			{
				Pie pie = pies[j];

				sweepAngle = (int)Math.Round(pie.percentage * 360);
				ctrlStartAngle = ctrlEndAngle-sweepAngle;
				startAngle = GetEllipseAngle(ctrlStartAngle);
				ctrlSweepAngle = endAngle-startAngle;

				DrawPie(pie.color, x, y, chartWidth, height - thickness, 
					startAngle, ctrlSweepAngle, this.thickness);

				ctrlEndAngle = ctrlStartAngle;
				endAngle = startAngle;
			}
		}
		
		/// <summary>
		/// The angle is folded into 0..90, its circle point's y is scaled by the ellipse's
		/// height-to-width ratio, and Atan gives the ellipse angle, which is then unfolded into the
		/// original quadrant. With chartWidth 200, height 120 and thickness 20 the ratio is 0.5, so
		/// 45 becomes 27, -45 becomes -27, 135 becomes 153 and -135 becomes -153.
		/// </summary>
		private int GetEllipseAngle(int circleAngle)
		{
			// Multiples of 90 lie on the axes, where circle and ellipse agree.
			if (circleAngle % 90 == 0)
			{
				return circleAngle;
			}
			
			int kind = 0;
			double r = width/2;
			//change ratio
			double ratio = 1.0*(height-this.thickness)/this.chartWidth;

			if (circleAngle < -90)
			{
				kind = 180 + circleAngle;
			}
			else if (circleAngle < 0)
			{
				kind = circleAngle*(-1);
			}
			else if (circleAngle < 90)
			{
				kind = circleAngle;
			}
			else if (circleAngle > 90 && circleAngle < 180)
			{
				kind = 180 - circleAngle;
			}

			double x = r * Math.Cos(Math.PI * kind / 180);
			double y = r * Math.Sin(Math.PI * kind / 180);
			int angle = (int)Math.Round(Math.Atan(y * ratio/ x) * 180 / Math.PI);

			//transfer the angle after calculation
			if (circleAngle < -90)
			{
				return angle-180;
			}
			else if (circleAngle < 0)
			{
				return angle*(-1);
			}
			else if (circleAngle > 90 && circleAngle < 180)
			{
				return 180-angle;
			}

			return angle;
		}

		private void DrawPie(Color color, int x, int y, 
			int width, int height, int startAngle, int sweepAngle, int thickness)
		{
			Color bottomColor, topColor = color;
			
			bottomColor = this.GetDarkColor(color, 75);

			DrawPie(bottomColor, topColor, x, y, width, height, 
				startAngle, sweepAngle, thickness);
		}

		private void DrawPie(Color bottomColor, Color topColor, int x, int y, 
			int width, int height, int startAngle, int sweepAngle, int thickness)
		{
			// Layers at y+1 through y+thickness-1 form the side, and the top face is drawn last at
			// y. Thickness 0 or 1 draws only the top.
			for (int i=1; i<thickness; i++)
			{
				this.graphics.FillPie(new SolidBrush(bottomColor), 
					x, y + i, width, height, startAngle, sweepAngle);
			}
			this.graphics.FillPie(new SolidBrush(topColor), 
				x , y , width, height, startAngle, sweepAngle);
		}

		/// <summary>
		/// Lowers each channel by delta but not below 0: (200, 100, 50) with delta 75 gives (125,
		/// 25, 0). The result is always opaque.
		/// </summary>
		private Color GetDarkColor(Color c, int delta)
		{
			int r = 0, g = 0, b = 0;
			if (c.R > delta)
			{
				r = c.R - delta;
			}

			if (c.G > delta)
			{
				g = c.G - delta;
			}

			if (c.B > delta)
			{
				b = c.B - delta;
			}
			return Color.FromArgb(r, g, b);
		}

		private void DrawLegend()
		{
			int pieCount = this.pies.Length;

			int lineHeight = this.height/pieCount;
			int pointSize = (int)Math.Round(lineHeight*0.8);

			Font font = new Font("Verdana", (int)pointSize/2);
			
			int x = this.chartWidth + lineHeight;
			int y = 0;

			for (int i=0; i<this.pies.Length; i++)
			{
				// color rectangle
				this.graphics.FillRectangle(new SolidBrush(this.pies[i].color), x, y, pointSize/2, pointSize);

				// text

				this.graphics.DrawString(
					this.pies[i].name + " " + this.pies[i].percentage*100 + "%",
					font,
					new SolidBrush(Color.Black),
					x + pointSize,
					y);

				y += lineHeight;
			}
		}
	}
}
