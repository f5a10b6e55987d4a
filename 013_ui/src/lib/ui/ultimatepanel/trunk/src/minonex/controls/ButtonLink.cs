namespace LanmeFen.UI.Controls{

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

// override standard button to internally use javascript redirect
public class ButtonLink : Button {
    public string NavigateUrl;

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);
        if (NavigateUrl == null)
            NavigateUrl = "";

        // Returning false keeps the button from posting the form, so a click only navigates.
        String onclick = String.Format("javascript: self.location.href='{0}'; return false;", NavigateUrl);
        writer.AddAttribute(HtmlTextWriterAttribute.Onclick, onclick);
    }
}

/// Button that shows a javascript message box after being clicked.
/// The message can be set by Message property.
public class AlertButton : Button
{
    public String Message;
    public AlertButton()
    {
        // Clicking only shows a message and never needs the page's input, so validation is
        // skipped.
        CausesValidation = false;
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);
        if (Message != null) {
            // The message is encoded so quotes or line breaks in it cannot end the alert string
            // early.
            String onclick = String.Format("javascript: alert('{0}'); return false;",
                HttpUtility.JavaScriptStringEncode(Message));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, onclick);
        }
    }
}

}
