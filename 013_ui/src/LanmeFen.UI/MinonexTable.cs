/*
 * Renders a full-width table with no cell padding or spacing, whose title row and embedded help
 * row are added hidden in the constructor. OnPreRender shows them only when they have text, so a
 * table with no title renders without them.
 */
using System;
using LanmeFen.UI.I18N;
using WebControls = System.Web.UI.WebControls;


namespace LanmeFen.UI
{
	public class MinonexTable : WebControls.Table, IGlobalization
	{
		private TitleTableRow _titleRow;

		public MinonexTable()
		{
			Width = WebControls.Unit.Percentage(100);
			CellPadding = 0;
			CellSpacing = 0;
			CssClass = "windowBorder-dashbardContent";

			_titleRow = new TitleTableRow();
			_titleRow.Visible = false;
			_titleRow.EmbeddedHelpRow.Visible = false;

			Controls.Add(_titleRow);
			Controls.Add(_titleRow.EmbeddedHelpRow);
		}

		public TitleTableRow TitleRow
		{
			get { return _titleRow; }
		}

		protected override void CreateChildControls()
		{
			// don't call the base
		}

		protected override void LoadViewState(Object savedState)
		{
			// CreateChildControls is empty here, so this adds nothing. It only marks child
			// creation as done before the base restores view state.
			EnsureChildControls();
			base.LoadViewState(savedState);
		}

		protected override void OnPreRender(EventArgs e)
		{
			// The help row is shown only together with the title. A help message under an empty
			// title stays hidden.
			if (_titleRow.Text != String.Empty)
			{
				TitleRow.Visible = true;
				if (_titleRow.EmbeddedHelpMsg != String.Empty)
				{
					_titleRow.EmbeddedHelpRow.Visible = true;
				}
			}

			base.OnPreRender(e);
		}


		//
		// IGlobalization Interface
		//

		public string _(string str)
		{
			return GlobalStrings.GetString(str);
		}
	}
}
