/*
 * Edits one custom error page setting. The query string carries an entry. Assigning it to
 * ErrorCodeInfo reloads that entry's current settings from the backend and keeps them in view
 * state and in the info field. RenderForm builds the edit form and wires its commands. OnLoad
 * fills the form on the first request. Save reads the form, writes the error code, message type
 * and message through the backend, and returns to the list page; cancel returns without saving.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.SDK.I18N;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.Web.Misc;
using Minonex.Web.UI.WP2;
using LanmeFen.WVH.IIS;
using LanmeFen.WVH;

namespace Minonex.Services.w3svc
{
public class edit_customerror : W3svcOrgAdminPage
  {
	  protected override void ReadQueryString()
    { 
        base.ReadQueryString();
        if (Request["customerrorinfo"] != null) 
        {
			ErrorCodeInfo = new CustomErrorInfo(Request["customerrorinfo"]);
		}

	}

	protected CustomErrorInfo ErrorCodeInfo 
	{
		get 
		{
			return ViewState["customerrorinfo"] as CustomErrorInfo;
		}
		set 
		{
			// The setter uses only the incoming object's string form, as the key for reloading the
			// full entry from the backend, so view state holds backend data rather than the query
			// string's copy.
			EDictionary cerrInfo = VSCBackend.GetCustomError(value.ToString());
			info = (CustomErrorInfo)EDictionary.EDictionary2Class(cerrInfo,new CustomErrorInfo());
			ViewState["customerrorinfo"] = info;
		}
	}


    private ErrorPageForm m_ErrorPageForm;  
    /// <summary>
    /// Assigned only inside the ErrorCodeInfo setter; EditW3SVCErrorCodes reads its error code as a
    /// fallback when saving.
    /// </summary>
    private CustomErrorInfo info;

    protected override void OnLoad(EventArgs e)
      {
        base.OnLoad(e);

        if (!Page.IsPostBack) 
        {
			// Child controls must exist before m_ErrorPageForm can be filled, so they are created
			// here on the first request.
			EnsureChildControls();
			m_ErrorPageForm.LoadForm(ErrorCodeInfo);
        }

      }

    public override void RenderForm()
      {
        Html html = new Html();
        try
          {
            
			m_ErrorPageForm = new ErrorPageForm();
			m_ErrorPageForm.Title = _("MSGID_WVH_FD8D754");
			m_ErrorPageForm.Mode = FormTableMode.Edit;

			m_ErrorPageForm.Help = new ContextHelp("iis_edit_error_page");

			m_ErrorPageForm.Command += new CommandEventHandler(Form_Action_Handler); 
			
			html += m_ErrorPageForm;

		  }
        catch (Exception ex)
		  {
			this.SetErrorMessage( _("MSGID_WVH_19D03307"), ex);
		  }

		this.SetHtml(html);
	  }

    private void Form_Action_Handler(object sender, CommandEventArgs e) 
	  {
	switch (e.CommandName) 
	  {
		case "cancel":
		  {
			Response.Redirect("list_customerror.aspx");
			break;
		  }

		case "save": 
		  {
			if (Page.IsValid) 
			{
				try 
				{
					EditW3SVCErrorCodes();
					Response.Redirect("list_customerror.aspx" );
				}
				catch(Exception ex) 
				{
					this.SetErrorMessage(_("MSGID_WVH_5528661"), ex);
				}
			};
			break;
		  }

	  }
	  }
    private void EditW3SVCErrorCodes() 
	  {
		IDictionary dataCollection = m_ErrorPageForm.GetData();
		
		string errorcode = (string)dataCollection["ErrorCode"];
		// When the form data holds no ErrorCode, the code of the loaded entry is used, so the save
		// still targets the entry being edited.
		if(errorcode==null) 
		{
			errorcode = info.m_ErrorCode;
		}
		ErrorMessageType msgType = (ErrorMessageType) dataCollection["MessageType"];
		// The backend receives the enum by name, so ErrorMessageType.File is sent as the text
		// "File".
		string strmsgType = msgType.ToString();

		string message = (string)dataCollection["Message"];
		VSCBackend.SetCustomError(errorcode, strmsgType, message);
       	
	  }
  }
}
