/*
 * Lets a reseller admin pick, from the active services the reseller does not have yet, which ones
 * to add, and adds them in one provisioning call. The Services property builds that list once per
 * page instance: it takes all active services and drops every service ID already in
 * ResellerInfo.Services. RenderCanvas turns each remaining service into a checkbox row named
 * "serviceID" plus its ID, or shows a message with an OK button when none remain. On save,
 * FormTable_Command reads the checkboxes back by the same names and sends each checked service,
 * with all of its components, to ResellerAddServices.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;

using Minonex.CP;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Wizard;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.reseller
{
    [SecRoleAccess(SecondaryLoginRole.ResellerAdmin)]
    public class AddServicesPage : ResellerBasePage
    {
        /// <summary>
        /// Cache behind the Services property. Null means it has not been computed yet; after the
        /// first read it is always an array, empty when nothing is left to add.
        /// </summary>
        ServiceInfo[] sinfo	= null;
        /// <summary>
        /// Created in RenderCanvas. The save handler reads the checkbox values from it and does
        /// nothing while it is still null.
        /// </summary>
        FormTable svc_list_form = null;

        protected override void RenderCanvas() 
        {
            Html h = new Html();
            svc_list_form = new FormTable();
            svc_list_form.Mode = FormTableMode.Edit;
            svc_list_form.Title	 = _("MSGID_371");
            HelpId = "Select_Services_to_Add";

            svc_list_form.Command += new CommandEventHandler(this.FormTable_Command);

            // With nothing left to add, a plain table with two message labels and an OK button
            // replaces the form, so this branch has no checkbox rows and no save path.
            if ( Services.Length == 0 ) {
                System.Web.UI.WebControls.Table mtable = new System.Web.UI.WebControls.Table();
                mtable.CssClass = "FormTable";
                mtable.BorderStyle = BorderStyle.Outset;
                TableRow row = new TableRow();
                row.CssClass = "Title";
                mtable.Rows.Add( row );
                TableCell cell = new TableCell();
                row.Cells.Add(cell);
                cell.CssClass = "Title";
                Label label = new Label();
                label.Text = _("MSGID_864");
                cell.Controls.Add(label);
                Label label2 = new Label();
                label2.Text = _("MSGID_1031");
                row = new TableRow();
                mtable.Rows.Add(row);
                cell = new TableCell();
                row.Cells.Add(cell);
                cell.Controls.Add(label2);
                row = new TableRow();
                row.BorderStyle = BorderStyle.Outset;
                mtable.Rows.Add(row);
                row.Cells.Add( RenderOKButtonCell() );
                h += mtable;
                this.SetHtml(h);
            } else {
                foreach (ServiceInfo si in Services)
                {
                    string friendly_name = string.Format(_("MSGID_696"),
                                                         _(si.Service.DisplayName),
                                                         si.Service.Version);
                    // The row name is also the key for reading the choice back on save; service ID
                    // 42, for example, gives "serviceID42". FormTable_Command must use the same
                    // format.
                    string selector_name = string.Format("serviceID{0}",
                                                         si.ServiceID.ID);
                    CheckBoxRow chk_box_row = new CheckBoxRow(selector_name,
                                                              friendly_name);
                    svc_list_form.Rows.Add(chk_box_row);
                }
                h += svc_list_form;
                this.SetHtml( h );
            }
        }

        void FormTable_Command(Object sender, CommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "cancel":
                    Response.Redirect("service_list.aspx");
                    break;
				
                case "save":
                    if (Page.IsValid && svc_list_form != null)
                    {
                        // Form values keyed by row name; a checkbox row's value is cast to bool
                        // below.
                        IDictionary table = svc_list_form.GetFormProperties();            

                        ArrayList svc_entries = new ArrayList();
                        ArrayList comp_entries = new ArrayList();
						
                        foreach (ServiceInfo si in Services)
                        {
                            string selector_name = string.Format("serviceID{0}",
                                                                 si.ServiceID.ID);
							
                            // Rows that are unchecked or absent are skipped; only a true value
                            // selects the service.
                            if ( table.Contains(selector_name) &&
                                 (bool)table[selector_name] )
                            {
                                // Get the data for the services selected for this reseller
                                // one at a time.
                                CreateResellerServiceInfo rsrvc =
                                    new CreateResellerServiceInfo ();
                                rsrvc.Service = si.Service.ServiceID;

                                // Every component of a selected service is added, because the page
                                // offers no per-component choice.
                                foreach (ServiceComponentData co in si.ServiceComponents) {
                                    CreateResellerServiceComponentInfo rscomp =
                                        new CreateResellerServiceComponentInfo();
                                    rscomp.ServiceComponent = co.ServiceComponentID;
                                    comp_entries.Add( rscomp );
                                }
                                rsrvc.ServiceComponents =
                                    (CreateResellerServiceComponentInfo[])
                                    comp_entries.ToArray(typeof(CreateResellerServiceComponentInfo));
                                // comp_entries is reused for every service, so it is emptied after
                                // copying. Without this, a later service would also carry the
                                // earlier ones' components: 2 components and then 3 would give the
                                // second service 5.
                                comp_entries.Clear();
                                svc_entries.Add( rsrvc );
                            }
                        }
                        // If no box was checked, an error message is shown and the engine is not
                        // called.
                        if ( svc_entries.Count > 0 ) {
                            try {
                                IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
                                // All selected services go in a single call. If it throws, the
                                // page stays with the error message instead of redirecting.
                                conn.ResellerAddServices(ResellerInfo.Reseller.OUID,
                                                         (CreateResellerServiceInfo[])
                                                         svc_entries.ToArray(typeof(CreateResellerServiceInfo)));
                                // Passing false keeps the redirect from ending the response, so no
                                // ThreadAbortException reaches the catch below and gets reported
                                // as a failure.
                                Response.Redirect("service_list.aspx", false);
                            } catch(Exception ex) {
                                SetErrorMessage(_("MSGID_768"), ex);
                            }
                        } else {
                            SetErrorMessage(_("MSGID_603"));
                        }
                    }
                    break;
			
                default:
                    break;
            }
        }

        private ServiceInfo[] Services
        {
            get
            {
                if (sinfo == null)
                {
                    sinfo = Minonex.CP.services.ServiceHelper.GetActiveServices();
                    // Keyed by service ID so that services already assigned can be dropped by ID.
                    // Hashtable.Add throws if two active services share an ID.
                    Hashtable svcs = new Hashtable();
                    if (sinfo != null) {
                        foreach (ServiceInfo s in sinfo) {
                            svcs.Add(s.ServiceID.ID, s);
                        }
                        // Removes the services the reseller already has, leaving only those that
                        // can still be added.
                        ResellerServiceInfo[] rs = ResellerInfo.Services;
                        if (rs != null && rs.Length > 0) {
                            foreach (ResellerServiceInfo r in rs) {
                                if (svcs.ContainsKey(r.ServiceID.ID)) {
                                    svcs.Remove(r.ServiceID.ID);
                                }
                            }
                        }
                        if (svcs.Count > 0) {
                            // The result is copied from Hashtable.Values, whose order is not
                            // defined, so the checkbox rows need not follow the order
                            // GetActiveServices returned.
                            sinfo = new ServiceInfo[svcs.Count];
                            System.Collections.ICollection col = svcs.Values;
                            int i = 0;
                            foreach (ServiceInfo s in col) {
                                sinfo[i] = s;
                                i++;
                            }
                        } else {
                            sinfo = new ServiceInfo[0];
                        }
                    } else {
                        sinfo = new ServiceInfo[0];
                    }
                }
                return sinfo;
            }
        }

        /// <summary>
        /// Builds the centered OK button cell for the empty-list message; its click goes to
        /// Button_Command.
        /// </summary>
        private TableCell RenderOKButtonCell()
        {
            TableCell okButtonCell = new TableCell();
            okButtonCell.HorizontalAlign = HorizontalAlign.Center;

            Button okButton = new Button();
            okButton.Text = "OK";
            okButtonCell.Controls.Add(okButton);
            okButton.Command += new CommandEventHandler(Button_Command);
            okButton.Width = Unit.Pixel(50);
            return okButtonCell;
        }

        /// <summary>
        /// Leaves the empty-list message for the service list without ending the response.
        /// </summary>
        private void Button_Command(Object sender, CommandEventArgs e)
        {
            Response.Redirect("service_list.aspx", false);
        }
    }
}
