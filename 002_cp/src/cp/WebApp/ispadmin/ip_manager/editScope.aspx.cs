/*
 * Page for editing an existing scope, built on ScopeBasePage, which supplies ScopeInfo.
 * RenderCanvas creates the form in edit mode, and InitializePageData fills it from the current
 * scope and records the scope name in the login-level data. A valid save command writes the form
 * back synchronously with UpdateScope and then returns to the scope list.
 */
using System;
using System.Data;
using LanmeFen.UI;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Minonex.WVH;
using LanmeFen;
using Minonex.CP.Lib;
using Minonex.CP;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;

namespace Minonex.CP.ispadmin.ip_manager
{
    public class editScope : ScopeBasePage
    {
        private AddScopeForm _form;

        protected override void InitializePageData()
        {
            // The form is filled only if RenderCanvas has already created it.
            if (_form != null)
                _form.LoadForm(ScopeInfo.scope);

            Minonex.CP.Lib.Globals.LoginLevelData["ScopeName"] = 
                 ScopeInfo.scope.Name;
        }

        protected override void RenderCanvas() 
        {
            if(! Minonex.CP.Lib.Globals.IsSystems) 
                throw new Minonex.WVH.InternalErrorException(_("MSGID_538"));
            LanmeFen.UI.Html mypage = new LanmeFen.UI.Html();
            _form = new AddScopeForm();
            _form.Mode = FormTableMode.Edit;
            HelpId = "changing_scope_information";

            _form.Command += new CommandEventHandler(FormTable_Command);

            mypage += _form;

            SetHtml(mypage);
        }

        private void FormTable_Command(object sender, CommandEventArgs e)
        {
            switch(e.CommandName)
            {
                case "cancel":
                    Response.Redirect("scope_list.aspx");
                    return;
                case "save":
                {
                    // Validators must pass before anything is sent, just as on the add page.
                    if ( Page.IsValid )
                        UpdateScope();
                    return;
                }
            }
        }

        private void UpdateScope()
        {
            try
            {
                Minonex.WVH.IProvEngineConn provengine = 
                    Minonex.CP.ConnectionManager.CurrentProvEngine();

			    ScopeDS scpDs = _form.GetData();

                ScopeInfo info = new ScopeInfo( scpDs.sd );
                // Unlike adding, the update call is synchronous, so the list page is loaded only
                // after it returns. Any exception keeps the user on this page with an error
                // message.
                provengine.UpdateScope(info);            

                Response.Redirect("scope_list.aspx");
            }
            catch ( System.Exception exp )
            {
                SetErrorMessage(_("MSGID_945"), exp);
            }
        }
    }
}
