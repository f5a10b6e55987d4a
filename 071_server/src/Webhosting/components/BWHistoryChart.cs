/*
 * Renders a bar chart of historical bandwidth items inside a div. DataBind builds the bars from
 * DataSource and saves that source in view state. On a postback without DataBind,
 * CreateChildControls rebuilds the same bars from the saved view state. Interval decides how each
 * bar's date label is formatted.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;


using Minonex.CP;
using Minonex.CP.Lib.Controls;
using LanmeFen.UI;
using LanmeFen.DataBase;

using Minonex.WVH;

namespace Minonex.Services.WebHosting
{
	[DefaultProperty("Text"), 
	ToolboxData("<{0}:WebControl1 runat=server></{0}:WebControl1>")]
	internal class BWHistoryChart : WebControl 
	{
		object _dataSource;
		[BrowsableAttribute(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(StatisticInterval.Days)]
		public StatisticInterval Interval
		{
			get
			{
				// Kept in view state so the interval survives postbacks; Days when it was never
				// set.
				object bv = ViewState["Interval"];
				if (bv != null)
					return (StatisticInterval)bv;
				else
					return StatisticInterval.Days;
			}
			set
			{
				ViewState["Interval"] = value;
			}
		}

		public BWHistoryChart():base(HtmlTextWriterTag.Div)
		{
			EnableViewState = true;
		}


		protected BarChart _barChartControl;

		protected override void OnPreRender(EventArgs e)
		{
			// Copies the control's size to the chart; _barChartControl exists only after
			// CreateChildControlHierarchy has run.
			_barChartControl.Width = this.Width;
			_barChartControl.Height = this.Height;
			base.OnPreRender(e);
		}

		string _labelFormat;
		protected string LabelFormat
		{
			get
			{
				// The format is worked out once per instance from Interval and then cached, so a
				// later Interval change does not alter it.
				if (_labelFormat == null)
				{
					switch(Interval)
					{
						case StatisticInterval.Hours:
							_labelFormat = "t"; // shorttime
							break;
						case StatisticInterval.Days:
							_labelFormat = "%d"; // day
							break;
						case StatisticInterval.Weeks:
							_labelFormat = "d"; // shortdate
							break;
						case StatisticInterval.Months:
							_labelFormat = "MMM yy"; // month, 2 diget year
							break;
						default:
							throw new ArgumentException();
					}
				}
				return _labelFormat;
			}
		}

		/// <summary>
		/// Needs to be enumerable
		/// </summary>
		public virtual object DataSource
		{
			get { return _dataSource; }
			set {
				// Only null or an IEnumerable is accepted; anything else throws ArgumentException.
				if (value == null || value is IEnumerable)
				{
					_dataSource = value;
				}
				else
				{
					throw new ArgumentException();
				}
			}
		}

		public override void DataBind()
		{
			base.OnDataBinding(EventArgs.Empty);

			// Clears old children and their view state before rebuilding from the current data
			// source.
			Controls.Clear();
			ClearChildViewState();
			TrackViewState();
			CreateChildControlHierarchy(true);
			ChildControlsCreated = true;
		}

		/// <summary>
		/// Returns the IEnumerable datasource or null
		/// </summary>
		/// <returns></returns>
		protected virtual IEnumerable GetDataSource()
		{
			return _dataSource == null ? null : _dataSource as IEnumerable;
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();

			if (ViewState["BarChartData"] != null)
			{
				CreateChildControlHierarchy(false);
			}
		}

		/// <summary>
		/// Get data to databind to
		/// Creates chart of bandwidth usage for site
		/// </summary>
		protected virtual void CreateChildControlHierarchy(bool useDataSource)
		{
			_barChartControl = new BarChart();
			Controls.Add(_barChartControl);

			// Every item must be a HistoricalStatisticItem, because the foreach casts each one.
			IEnumerable datasource = (useDataSource) ? GetDataSource() : (IEnumerable)ViewState["BarChartData"];

			foreach (HistoricalStatisticItem usage in datasource)
			{
				DateTime from = usage.from;
				// Subtracting the minute count drops the minutes, so 14:37 becomes 14:00 before it
				// is labeled with the invariant culture.
				from = from.AddMinutes(from.Minute * -1);

				string dateLabel =  from.ToString(this.LabelFormat, DateTimeFormatInfo.InvariantInfo);
				long bandwidth = usage.StatisticValue;
				// A value of -1 is drawn as a zero-height bar.
				if (bandwidth == -1)
					bandwidth = 0;
				
				_barChartControl.Add(dateLabel , bandwidth);
			}

			if (useDataSource)
			{
				// Saved only when the chart was built from the data source, so CreateChildControls
				// can reuse it.
				this.ViewState["BarChartData"] = datasource;
			}
		}

	}

}
