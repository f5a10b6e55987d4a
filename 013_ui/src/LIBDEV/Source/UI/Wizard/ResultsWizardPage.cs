namespace LanmeFen.UI.Wizard
{
	using System;
	using System.Collections;

    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	using LanmeFen.UI.FormTable;

	/// <summary>
	/// ResultsWizardPage is a very basic implementation of the
	/// WizardPage, and used when the user has completed
	/// the wizard and we'd like to show some results to the end-user.
	/// </summary>
	public class ResultsWizardPage : WizardPage
    {
        public ResultsWizardPage(Wizard wizard) : base(wizard)
        {
            this.Navigation = WizardNavigation.None;
        }

        //
        // Methods
        //

        /// <summary>
        /// The results wizard page is tricky, basically
        /// this method does nothing.
        /// </summary>
        /// <param name="data">ignored data dictionary</param>
        protected override void LoadPageData(IDictionary data)
        {
			// Do nothing, purely results
        }

        /// <summary>
        /// The results page has no data to save.
        /// </summary>
        protected override void SavePageData(IDictionary data)
        {
			// Do nothing, purely results
        }

        public override Type NextPage
        {
            get { return null; }
        }

        //
        // Overloaded from WizardPage
        //

        protected override void CreateChildControls()
        {
			Table t = new Table();
			t.BorderWidth = 0;
			t.Width = Unit.Percentage(100);
			t.Height = Unit.Percentage(100);

			TableRow r = new TableRow();
			TableCell c = new TableCell();
			c.VerticalAlign = VerticalAlign.Middle;
			c.HorizontalAlign = HorizontalAlign.Center;

			Label l = new Label();
			l.EnableViewState = false;
            l.Text = this.Wizard.Result.Message;
            c.Controls.Add(l);

            Literal lt = new Literal();
            lt.Text = "<br><br>";
            c.Controls.Add(lt);

            HyperLink done = new HyperLink();
            done.Text = "Done";
            done.NavigateUrl = this.Wizard.DoneUrl;
            c.Controls.Add(done);

			r.Cells.Add(c);
			t.Rows.Add(r);
			Controls.Add(t);
        }
   }
}
