/*
 * Composite input that lets the user choose either a typed number or an unlimited value, using two
 * radio buttons that share one group name plus a text box. Text turns the radio state into one
 * string: the box's text when the finite button is checked, the infinite sentinel (default "-1")
 * when the unlimited button is checked, and empty when neither is; its setter does the reverse.
 * CreateChildControls builds the children and wires client click and focus handlers. OnPreRender
 * registers the shared HandleInfiniteRadioClick script once per page.
 */
namespace LanmeFen.UI.FormTable
{
    using LanmeFen.UI.I18N;
    using LanmeFen.UI;
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    /// <summary>
    /// Input that holds either a finite number or an unlimited value.
    /// </summary>
    [ValidationProperty("Text")]
    public class FiniteInfiniteBox : WebControl, INamingContainer
    {
        public string _(string str)
        {
            return GlobalStrings.GetString(str);
        }

        private HtmlInputRadioButton rbFinite;
        private TextBox tb;
        private HtmlInputRadioButton rbInfinite;
        private Label infiniteLabel;
        private string infiniteText = "Unlimited";
        /// <summary>
        /// Sentinel that Text reports for the unlimited choice and that the setter recognises; it
        /// can be changed through InfiniteNumber.
        /// </summary>
        private string infiniteNumber = "-1";

        public FiniteInfiniteBox() {
            infiniteText = _("MSGID_977");
        }

        public FiniteInfiniteBox(string _infiniteText)
            : this()
        {
            infiniteText = _infiniteText;
        }

        public string InfiniteNumber { set { infiniteNumber = value; } }

        public string Text
        {
            get
            {
                // Creates the radios and box first, so Text works even before the normal control
                // lifecycle has built them.
                this.EnsureChildControls();
                string ret = "";
                if (!rbFinite.Checked && !rbInfinite.Checked)
                {
                    ret = "";
                }
                else if (rbFinite.Checked)
                {
                    ret = tb.Text;
                }
                else if (rbInfinite.Checked)
                {
                    ret = infiniteNumber;
                }
                return ret;
            }
            set
            {
                this.EnsureChildControls();
                if (value == "")
                {
                    rbFinite.Checked = false;
                    tb.Text = "";
                    rbInfinite.Checked = false;
                }
                else if (value == infiniteNumber && !infiniteNumber.Equals("0"))
                {
                    tb.Text = "";
                    rbInfinite.Checked = true;
                    rbFinite.Checked = false;
                }
                else
                {
                    rbFinite.Checked = true;
                    rbInfinite.Checked = false;
                    tb.Text = value;
                }
            }
        }


        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            rbFinite = new HtmlInputRadioButton();
            // Adding UniqueID to the group name keeps each instance's radios in their own group,
            // so two boxes on one page don't uncheck each other.
            rbFinite.Name = "FiniteInfiniteRadioGroup" + this.UniqueID;
            rbFinite.ID = "rbFinite";
            rbFinite.Checked = true;
            rbFinite.EnableViewState = true;
            this.Controls.Add(rbFinite);

            tb = new TextBox();
            tb.ID = "TextBox";
            tb.Width = Unit.Pixel(70);
            // With the finite button checked by default, an untouched control reads Text as "0".
            tb.Text = "0";
            this.Controls.Add(tb);

            this.Controls.Add(HtmlUtil.nbsp());
            this.Controls.Add(HtmlUtil.nbsp());

            rbInfinite = new HtmlInputRadioButton();
            rbInfinite.Name = rbFinite.Name;
            rbInfinite.ID = "rbInfinite";
            rbInfinite.EnableViewState = true;
            this.Controls.Add(rbInfinite);

            infiniteLabel = new Label();
            infiniteLabel.Text = infiniteText;
            this.Controls.Add(infiniteLabel);

            // The client IDs are read after all three children are added, so each ID carries this
            // naming container's prefix; the script receives all three IDs so it can find the
            // elements.
            rbFinite.Attributes.Add("onclick", string.Format(
                "HandleInfiniteRadioClick('finite_button', '{0}','{1}','{2}');",
                rbFinite.ClientID, tb.ClientID, rbInfinite.ClientID
                ));
            tb.Attributes.Add("onclick", string.Format(
                "HandleInfiniteRadioClick('textbox', '{0}','{1}','{2}');",
                rbFinite.ClientID, tb.ClientID, rbInfinite.ClientID
                ));
            tb.Attributes.Add("onFocus", string.Format(
                "HandleInfiniteRadioClick('textbox', '{0}','{1}','{2}');",
                rbFinite.ClientID, tb.ClientID, rbInfinite.ClientID
                ));
            rbInfinite.Attributes.Add("onclick", string.Format(
                "HandleInfiniteRadioClick('infinite_button', '{0}','{1}','{2}');",
                rbFinite.ClientID, tb.ClientID, rbInfinite.ClientID
                ));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Registered under a fixed type and key, so one copy of the function serves every box
            // on the page.
            if (!Page.ClientScript.IsStartupScriptRegistered("infite_html_radio"))
            {    
                // In the browser, clicking the finite button fills an empty box with 0, clicking
                // or focusing the box clears a lone 0 and checks the finite button, and choosing
                // unlimited empties the box.
                string script =
@"<script language=""JavaScript"">
function HandleInfiniteRadioClick(source, finite_radio_id, textbox_id, infinite_radio_id ) {
  var fr = document.getElementById(finite_radio_id);
  var tb = document.getElementById(textbox_id);
  var ir = document.getElementById(infinite_radio_id);
  if ( source == 'finite_button') {
	 if (tb.value == '') {
		tb.value = '0';
	 }
  } else if ( source == 'textbox') {
	 if (tb.value == '0') {
		tb.value = '';
	 }
	 fr.checked=true;
  } else if ( source == 'infinite_button') {
    tb.value = '';
  }
}
</script>
";
                Page.ClientScript.RegisterStartupScript(this.GetType(), "infite_html_radio", script);
            }
        }
    }
}
