/*
 * Edits a reseller's general data. InitializePageData loads the form from ResellerInfo and caches
 * the original ResellerData under "orig_resellerdata"; it uses _reseller_form, which RenderCanvas
 * creates. On save, UpdateReseller merges the form's values into that cached copy, keys the record
 * by its short name and writes it with SetResellerData, then returns to overview.aspx on success.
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
    public class edit : ResellerBasePage
    {
        private EditResellerForm _reseller_form;

        protected override void InitializePageData()
        {
            _reseller_form.LoadForm( ResellerInfo );
            AddToCache("orig_resellerdata", ResellerInfo.Reseller);
        }

        protected override void RenderCanvas() 
        {
            Html h = new Html();
            _reseller_form = new EditResellerForm();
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
                    Response.Redirect("overview.aspx", false);
                    break;
			
                case "save":
                    if (Page.IsValid)
                    {
                        UpdateReseller();
                    }
                    break;
			
                default:
                    break;
            }        
        }

        private void UpdateReseller()
        {
            // The cached original is the base that the form's edits are merged into.
            ResellerData origData = (ResellerData) GetFromCache( "orig_resellerdata" );
            ResellerData newData = _reseller_form.GetResellerData( origData );
            string resellerName = newData.ShortName;
            // An empty short name stops the update with an error, because the key below is built
            // from it.
            if (resellerName == null || resellerName == ""){
                UpdateOrgErrorException ue = new UpdateOrgErrorException("Reseller Name is unknown");
                SetErrorMessage("Cannot update Reseller", ue);
                return;
            }
            OUKey ouKey = new OUKey(resellerName);

            // The OUID is always replaced by a key built from the short name, whatever the form or
            // the cached data held.
            newData.OUID = ouKey;
            try 
            {
                ProvEngine.SetResellerData(ouKey, newData);
                Response.Redirect("overview.aspx", false);
            } catch (System.Exception ex) {
                // On failure the page stays with the error message instead of redirecting.
                SetErrorMessage(_("MSGID_548"), ex);
            }
        }
    }
}
