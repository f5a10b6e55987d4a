using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm {
	public abstract class GenericServiceQuotaTable : MinonexTable, IHelp {
		//
		// Internal States
		//
		private bool _isEmpty;	// a flag that this table has nothing in it.
		private object _currentComponent = null;	// for subclasses who try to tap into this object


		//
		// Public States
		//
		public bool ShowRealLimits;
		public bool ShowAllocated;
		public bool ShowAvailable;
		public bool ShowSold;
		public bool ShowUsage;

		/// <summary>
		/// initialize all public states to false.
		/// </summary>
		public GenericServiceQuotaTable() {
			_isEmpty			= false;
			ShowRealLimits		= false;
			ShowAllocated		= false;
			ShowAvailable		= false;
			ShowSold			= false;
			ShowUsage			= false;
			_QuotaColumns		= new QuotaColumnsCollection();
		}


		//
		//
		// The display of the quota table is extensive
		// We provide following template methods to build the
		// table.  Subclass can add/remove/replace part of the
		// rendering just by overwriting the template methods.
		//
		//

		//
		// Some abstract methods that the subclasses are supposed to provide
		// info to build the whole table.
		//

		/// <summary>
		/// Return the display name of the service.
		/// it is subject to localization during the call.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetServiceName();

		/// <summary>
		/// returns the quota structure for the service itself.
		/// </summary>
		/// <returns></returns>
		protected abstract QuotaData[] GetServiceQuotaDatas();

		/// <summary>
		/// returns a list of service components object.
		/// </summary>
		/// <returns></returns>
		protected abstract object[]		GetServiceComponentObjects();
		protected abstract string		GetServiceComponentName(object svccomp);
		protected abstract QuotaData[]	GetServiceComponentQuotaDatas(object svccomp);
		//
		// general getter/setter
		//
		public bool IsEmpty {
			get { return _isEmpty; }
		}

		protected virtual object CurrentComponent {
			get { return _currentComponent; }
		}

		private QuotaColumnsCollection _QuotaColumns;
		public QuotaColumnsCollection QuotaColumns {
			get { return _QuotaColumns; }
		}


		//
		// Template Methods
		//

		/// <summary>
		/// I don't expect there are much changes here, since quota columns are 90% static.
		/// But just in case, we separate the quota column initialization with
		/// the rest of the rendering.
		/// </summary>
		protected virtual void InitializeQuotaColumns() {
			QuotaColumns.Add(new DescriptionQuotaColumn());
			QuotaColumns.Add(new TotalQuotaColumn());
			if (ShowRealLimits) { QuotaColumns.Add(new RealLimitQuotaColumn()); }
			if (ShowAllocated) { QuotaColumns.Add(new AllocatedQuotaColumn()); }
			if (ShowAvailable) { QuotaColumns.Add(new AvailableQuotaColumn()); }
			if (ShowSold) { QuotaColumns.Add(new SoldQuotaColumn()); }
			if (ShowUsage) { QuotaColumns.Add(new UsageQuotaColumn()); }
		}




		protected override void CreateChildControls() {
			if (IsEmpty) { return; }	// nothing to render

			// I used to put this one in constructor, but since we have similar situation
			// to ListView, the columns will be fixed at some moment after the initialization.
			// Therefore, we put subclass-specific table-initialization here and
			// leave constructor to take care of some generic stuff.
			// Note that putting the initialization in render is probably NOT a good idea.
			InitializeQuotaColumns();	// initialize the columns

			// add title
			TableRow row;
			TableCell tcell;

			TitleTableRow titleRow = new TitleTableRow();
			titleRow.Text = GetServiceName();
			titleRow.ColumnSpan = QuotaColumns.Count+1;
			if (Help != null) {
				titleRow.HelpControl = Help.getAnchor();
			}
			Rows.Add(titleRow);

			// add headers
			row = new TableRow(); Rows.Add(row);
			tcell = new TableCell();
			tcell.CssClass="tableContent-columnHead";
			tcell.Controls.Add(new LiteralControl("<div class=\"tableContent-leftColumn\">&nbsp;</div>"));
			tcell.Width = Unit.Percentage(25);
			row.Cells.Add(tcell);

			int colcount = 0;
			foreach(QuotaColumn col in QuotaColumns) {
				colcount++;	// the nth columns?
				tcell = new TableCell();
				tcell.CssClass="tableContent-columnHead";
				if(colcount==QuotaColumns.Count) {
					tcell.Controls.Add(new LiteralControl("<div class=\"tableContent-rightColumn\">"+col.Header+"</div>"));
				}
				else {
					tcell.Controls.Add(new LiteralControl("<div class=\"tableContent-middleColumn\">"+col.Header+"</div>"));
				}
				if(colcount==1) {
					tcell.Width = Unit.Percentage(25);
				}
				row.Cells.Add(tcell);
			}

			// when we are here, we know that we have something in the table.
			// which means that either (any of)
			// the service itself has allocation
			// or, there is at least 1 service components that has allocation.

			// we render out the service's own;s quota first. It requires no
			// structural handling since there is no multiple componetns of this group.
			RenderSingleComponentQuota(_("MSGID_1081"), GetServiceQuotaDatas(), false, "tableContent-rowDivider-a");

			// we got to go through the list of service components
			int i = 0;
			string style;
			foreach(object svccomp in GetServiceComponentObjects()) {
				_currentComponent = svccomp;	// the one we are rendering now
				string title = GetServiceComponentName(svccomp);
				QuotaData[] qlist = GetServiceComponentQuotaDatas(svccomp);
				if(i%2==0) {
					style = "tableContent-rowDivider-b";
				}
				else {
					style = "tableContent-rowDivider-a";
				}
				++i;
				RenderSingleComponentQuota(title, qlist, true, style);
			}
		}



		// there is no enforced structure for the service itself.
		protected virtual void RenderSingleComponentQuota(
			string title, QuotaData[] qlist, bool isComponent, string style) {
			if (qlist == null || qlist.Length==0) { return; }

			TableRow	row;
			TableCell	cell;

			bool first = true;	// first run?
			foreach(QuotaData qd in qlist) {
				row = new TableRow();
				Rows.Add(row);
				row.CssClass=style;
                
				if(first) {
				    first = false;
					cell = new TableCell(); // summary table on the service component
					// we need to use the rendering of component to print out the component name.
					RenderQuotaTitle(cell, title, isComponent);
					cell.RowSpan = qlist.Length;
					cell.VerticalAlign = VerticalAlign.Top;
                    cell.CssClass="tableContent-leftColumn";
					row.Cells.Add(cell);
				}

				// render a row
				RenderQuotaRow(row, qd);
			}
		}

		protected virtual void RenderQuotaTitle(TableCell cell, string title, bool isComponent) {
			Label label = new Label();
			label.Text = title;
			cell.Controls.Add(label);
		}

		protected virtual void RenderQuotaRow(TableRow row, QuotaData qdata) {
			int colcount = 1;
			foreach(QuotaColumn col in QuotaColumns) {
				TableCell tcell = new TableCell();
				row.Cells.Add(tcell);

                // we conveniently pass two things we need on the rendering back.
                // if the other components need it.
                col.InitializeCell(qdata,tcell);

                if(colcount==QuotaColumns.Count) {
					tcell.CssClass="tableContent-rightColumn";
				}
				else {
					tcell.CssClass="tableContent-middleColumn";
				}
                colcount++;	// the nth columns?
			}
		}

		/// <summary>
		/// some convenience function that help creating cell with enc-encoded texts.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		protected static TableCell TextCell(string text, string labelCssClass) {
			TableCell tcell = new TableCell();
			Label tlabel = new EncLabel(text);
			tcell.Controls.Add(tlabel);
			return tcell;
		}

		protected virtual TableCell RenderHelp() {
			TableCell htcell = new TableCell();
			if(Help != null) {
				htcell.Attributes.Add("align", "right");
				htcell.Controls.Add(Help.getAnchor());
			}
			return htcell;
		}


		private IContextHelp m_HelpAnchor;			// Implementation of IHelp interface

		//Implementation of IHelp interface
		public IContextHelp Help {
			get {
				return m_HelpAnchor;
			}
			set {
				m_HelpAnchor = value;
			}
		}
	}
}
