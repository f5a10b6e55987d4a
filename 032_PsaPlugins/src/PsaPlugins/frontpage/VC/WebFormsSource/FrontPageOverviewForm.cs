/*
 * Read-only table that lists the status and settings of the component for the overview page.
 * OnInit lays out a Status row and five settings rows. LoadForm fills them from an EDictionary by
 * key. SetErrorMessage discards that layout and shows a single status row holding an error text.
 * FormStatus records which of these happened, and GetFormStatus exposes it.
 */
using System;
using System.Collections;

using VSCBackend = Minonex.WVH.ServiceFrontendPlugin.VirtualServiceComponentBackendWrapper;

using Minonex.CP.Lib.Pages;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;


namespace Minonex.Services.FrontPage
{

public class FrontPageOverviewForm : FormTable
{
    /// <summary>
    /// Set to 0 by the constructor, OnInit and LoadForm, and to -1 by SetErrorMessage; no other
    /// value is ever assigned.
    /// </summary>
    int FormStatus ;

    public FrontPageOverviewForm()
    {
        FormStatus = 0 ;
    }

    public int GetFormStatus()
    {
        return FormStatus ;
    }

    protected override void OnInit(EventArgs e)
    {
        Rows.Add(new SubtitleRow(@_( "MSGID_WVH_3B1C9848")));
        TextBoxRow textboxstatus = new TextBoxRow("Status", @_( "MSGID_WVH_3B96991D"));
        textboxstatus.EditStyle = FormTableRowStyle.READ;
        Rows.Add(textboxstatus);

        Rows.Add(new SubtitleRow(@_( "MSGID_WVH_1EC52057")));

        CheckBoxRow enableauthoring = new CheckBoxRow("EnableAuthoring", @_( "MSGID_WVH_2D2CB2B4"));
        enableauthoring.EditStyle = FormTableRowStyle.READ;
        Rows.Add(enableauthoring);

        CheckBoxRow requiressl = new CheckBoxRow("RequireSSL", @_( "MSGID_WVH_2111B8E2"));
        requiressl.EditStyle = FormTableRowStyle.READ;
        Rows.Add(requiressl);

        TextBoxRow textboxmailreplyto = new EmailRow("MailReplyTo", @_( "MSGID_WVH_3E6D7ED"));
        textboxmailreplyto.EditStyle = FormTableRowStyle.READ;
        Rows.Add(textboxmailreplyto);

        TextBoxRow textboxmailsender = new EmailRow("MailSender", @_( "MSGID_WVH_2704E678"));
        textboxmailsender.EditStyle = FormTableRowStyle.READ;
        Rows.Add(textboxmailsender);

        // SMTPHost is a plain TextBoxRow here, while the two mail address fields above use
        // EmailRow.
        TextBoxRow textboxSMTP = new TextBoxRow("SMTPHost", @_( "MSGID_WVH_2B381CB"));
        textboxSMTP.EditStyle = FormTableRowStyle.READ;
        Rows.Add(textboxSMTP);

        FormStatus = 0 ;
        HasButtons = false;
    }

    public void SetErrorMessage(string mssg)
    {
        FormStatus = -1 ;
        HasButtons = false;
        // Replacing Rows drops every row built in OnInit, so after this call the table holds only
        // the StatusBar row.
        Rows = new FormTableRowCollection();
        TextBoxRow status = new TextBoxRow("StatusBar", @_("MSGID_WVH_571B967") );
        status.EditStyle = FormTableRowStyle.READ;
        Rows.Add(status);
        SortedList d = new SortedList();
        d.Add("StatusBar",mssg);
        this.SetFormProperties(d);
    }

    public void LoadForm(EDictionary md)
    {
        SortedList d = new SortedList();
        // Status is copied unchanged. The two flags are unboxed to bool, so a value that is not a
        // boxed bool makes the cast throw; Page_Load catches that and passes the message to
        // SetErrorMessage.
        d.Add("Status",md["Status"]);
        d.Add("EnableAuthoring", (bool)md["EnableAuthoring"]);
        d.Add("RequireSSL", (bool)md["RequireSSL"]);
        d.Add("MailReplyTo", (string)md["MailReplyTo"]);
        d.Add("MailSender", (string)md["MailSender"]);
        d.Add("SMTPHost", (string)md["SMTPHost"]);
        d.Add("SAMAccountName", (string)md["SAMAccountName"]);
        FormStatus = 0;
        HasButtons = false;
        this.SetFormProperties(d);
    }

}
}
