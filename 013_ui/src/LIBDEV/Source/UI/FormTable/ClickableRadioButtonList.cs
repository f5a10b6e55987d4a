namespace LanmeFen.UI.FormTable
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    /// <summary>
    ///   The ClickableRadioButtonList class is a simple extension of the RadioButtonList class, allowing other
    /// controls to react to the radio button selection using a javascript function.
    /// Warning: the RadioButtonList class must be at the top of the hierarchy.
    /// </summary>
    public class ClickableRadioButtonList : RadioButtonList, IRepeatInfoUser
    {
        public ClickableRadioButtonList()
            : base()
        {
            this.CssClass = "RadioButtonList";
        }
        /// <summary>
        /// ClientFunctionName: the name of the javascript function called when an item is selected
        /// </summary>
        public string ClientFunctionName
        {
            get
            {
                return (string)this.ViewState["ClientFunctionName"];
            }

            set
            {
                this.ViewState["ClientFunctionName"] = value;
            }
        }

        /// <summary>
        /// ClientFunctionDefinition: the body of the javascript function
        /// </summary>
        public string ClientFunctionDefinition
        {
            get
            {
                return (string)this.ViewState["ClientFunctionDefinition"];
            }

            set
            {
                this.ViewState["ClientFunctionDefinition"] = value;
            }
        }

        public void RenderItem(ListItemType itemType, int repeatIndex, RepeatInfo repeatInfo, HtmlTextWriter writer)
        {
            // Write the RadioButton and attach the client-script
            RadioButton r = new ItemRadioButton(this.Items[repeatIndex].Value);
            r.Page = this.Page;
            r.GroupName = this.UniqueID;
            r.ID = this.ClientID + "_" + repeatIndex.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
            if (ClientFunctionName != null && ClientFunctionName != "")
            {
                string select = this.Items[repeatIndex].Value;
                string onClick = string.Format(
                    "wrapper_{0}('{1}');",
                    ClientFunctionName,
                    HttpUtility.JavaScriptStringEncode(select)
                    );
                r.Attributes["onClick"] = onClick;
            }
            r.Text = this.Items[repeatIndex].Text;
            r.Attributes["value"] = this.Items[repeatIndex].Value;
            r.Checked = this.Items[repeatIndex].Selected;
            r.TextAlign = this.TextAlign;
            r.AutoPostBack = this.AutoPostBack;
            r.TabIndex = this.TabIndex;
            r.RenderControl(writer);
        }

        /// <summary>
        /// The RadioButton of an item: Mono renders a radio button's value, and reads it back, from its view
        /// state ("Value"), where .NET reads Attributes["value"]; both hold the item's value.
        /// </summary>
        private class ItemRadioButton : RadioButton
        {
            public ItemRadioButton(string value)
            {
                ViewState["Value"] = value;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!Page.ClientScript.IsClientScriptBlockRegistered(this.UniqueID))
            {
                if (ClientFunctionName != null && ClientFunctionName != "")
                {
                    string script = string.Format(
                        "<script language=\"javascript\"><!--\n" +
                            "var lastsel_{0};\n" +
                            "function wrapper_{0}( selection ) {{\n" +
                            "   if ( selection != lastsel_{0} ) {{ {0}(selection); }}\n" +
                            "   lastsel_{0} = selection;\n" +
                            "}}\n" +
                            "{1}\n" +
                            "// --></script>",
                        ClientFunctionName,
                        ClientFunctionDefinition
                        );
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.UniqueID, script);
                }
            }
            base.OnPreRender(e);
        }
    }
}
