/*
 * A composite control offers a choice between "Left" and "Right" as two radio buttons in one
 * group, each followed by caller-supplied label text. Value reads and writes the choice by
 * checking which button is checked. Both accessors call EnsureChildControls first, so the buttons
 * exist even before the normal creation step.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace LanmeFen.UI.FormTable
{
	/// <summary>
	/// Summary description for LogoPosition.
	/// </summary>
	public class LogoPosition : WebControl, INamingContainer
	{
		public LogoPosition(string leftstring, string rightstring)
		{
			leftstr=leftstring;
			rightstr=rightstring;
		}

		public string Value
		{
			get
			{
				EnsureChildControls();
				// The value of the left button is returned when it is checked; otherwise "Right"
				// is returned.
				if(rbleft.Checked)
					return rbleft.Value;
				else
					return rbright.Value;
			}
			set
			{
				EnsureChildControls();
				// Only the exact string "Left" selects left. Null, "left" or anything else selects
				// right.
				if(value=="Left")
					rbleft.Checked=true;
				else
					rbright.Checked=true;
				}
		}	
				
		//Control Creation
		HtmlInputRadioButton rbleft;
		HtmlInputRadioButton rbright;
		Label LeftLabel;
		Label RightLabel;
		private string leftstr;
		private string rightstr;


		protected override void CreateChildControls()
		{

			base.CreateChildControls();

			rbleft = new HtmlInputRadioButton();
			// The UniqueID makes the group name unique per instance, so two of these controls on
			// one page don't share a radio group.
			rbleft.Name = "GLeftRight"+this.UniqueID; //Partial Fix for 120BE1E
			rbleft.ID = "rbleft";
			// Left is selected by default.
			rbleft.Checked =true ;
			rbleft.Value = "Left";
			this.Controls.Add(rbleft);

			LeftLabel=new Label();
			LeftLabel.Text=leftstr;
			this.Controls.Add(LeftLabel);

			this.Controls.Add(HtmlUtil.nbsp());
			this.Controls.Add(HtmlUtil.nbsp());
			rbright = new HtmlInputRadioButton();
			// Sharing left's name makes the browser treat both inputs as one group with a single
			// selection.
			rbright.Name = rbleft.Name;
			rbright.ID = "rbright";
			rbright.Value = "Right";
			this.Controls.Add(rbright);
			RightLabel=new Label();
			RightLabel.Text=rightstr;
			this.Controls.Add(RightLabel);
		}
	}
}
