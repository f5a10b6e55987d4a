/*
 * Edits a reseller's contact information on a page with no top toolbar. It follows the same
 * cache-and-merge flow as the general edit page. InitializePageData loads the form and caches the
 * original ResellerData under "orig_resellerdata", and save merges the form's values into that
 * copy before calling SetResellerData. Unlike that page, it checks Name rather than ShortName,
 * keeps the record's existing OUID, and returns to ReturnUrl both on cancel and on success.
 */
using System;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.AdminUI;
using Minonex.WVH;
using Minonex.WVH.PVEBase;

namespace Minonex.CP.ispadmin.reseller
{
    [SecRoleAccess(SecondaryLoginRole.ResellerAdmin)]
    public class edit_contact : ResellerBasePage
    {
        private EditResellerContactInfoForm _reseller_form;

        protected override void InitializePageData()
        {
            _reseller_form.LoadForm( ResellerInfo );
            AddToCache("orig_resellerdata", ResellerInfo.Reseller);
        }

        protected override void RenderCanvas() 
        {
            Html h = new Html();
            _reseller_form = new EditResellerContactInfoForm();
            // Both the toolbar reference and the flag are cleared so the page renders without a
            // top toolbar.
            TopToolBar = null;
            HasTopToolBar = false;
            _reseller_form.Mode = FormTableMode.Edit;
            HelpId = "edit_reseller";
            
            _reseller_form.HasButtons = true;
            
            _reseller_form.Command += new CommandEventHandler(this.Form_Action_Handler);

            h += this._reseller_form;
            this.SetHtml( h );
        }

        private void Form_Action_Handler(Object sender, CommandEventArgs e)
        {
            switch (e.CommandName) 
            {
                case "cancel":
                    Response.Redirect(ReturnUrl.ToString(), false);
                    break;
			
                case "save":
                    if (Page.IsValid)
                    {
                        UpdateResellerContactInfo();
                    }
                    break;
			
                default:
                    break;
            }        
        }

        private void UpdateResellerContactInfo()
        {
            ResellerData origData = (ResellerData) GetFromCache( "orig_resellerdata" );
            ResellerData newData = _reseller_form.GetResellerData( origData );
            string resellerName = newData.Name;
            // An empty Name stops the update with an error before anything is written.
            if (resellerName == null || resellerName == ""){
                UpdateOrgErrorException ue = new UpdateOrgErrorException("Reseller Name is unknown");
                SetErrorMessage("Cannot update Reseller", ue);
                return;
            }
            try 
            {
                // The key comes from the merged record's own OUID, so this page does not rebuild
                // it from a name.
                ProvEngine.SetResellerData(newData.OUID, newData);
                Response.Redirect(ReturnUrl.ToString(), false);
            } catch (System.Exception ex) {
                // On failure the page stays with the error message instead of returning to
                // ReturnUrl.
                SetErrorMessage(_("MSGID_548"), ex);
            }
        }
    }
}
