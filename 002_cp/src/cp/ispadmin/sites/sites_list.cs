/*
 * Shows the organizations list and handles its row commands. The page creates a SitesList, whose
 * OnInit sets up filters, columns and per-row actions according to HasShortName, HasServices and
 * IsOperations, and subscribes ActionHandler to its Command event. ActionHandler first stores the
 * command argument in the login-level data under "siteName", where force_delete reads it. It then
 * either logs into the organization and opens the organization admin path, or starts an
 * asynchronous removal and hands off to the async status page, with force_delete.aspx as the
 * follow-up.
 */
namespace Minonex.CP.ispadmin.sites
{
	using System;
	using LanmeFen.UI;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using LanmeFen;
	using LanmeFen.UI.Fliplist;
	using Minonex.CP;
	using Minonex.CP.Lib;
	using Minonex.WVH;
	using LanmeFen.DataBase;

	/// <summary>
	/// Renders the Sites fliplist page.
	/// </summary>
	public class sites_list : ISPAdminPage
	{

		#region Action Handler
		public void ActionHandler(object sender, CommandEventArgs e)
		{
			// store the args into session so we don't have to pass them using the url

			Globals.LoginLevelData[ "siteName" ] = (string)e.CommandArgument;

			// ready to go!
			switch( e.CommandName )
			{
				case "diveIn":
				{
					string orgName = (string)e.CommandArgument;

					try 
					{
						// If the automatic login fails, the error is shown and the method returns
						// before redirecting.
						ConnectionManager.AutoLogin( orgName );
					}
					catch( Exception ex ) 
					{
						SetErrorMessage( _("MSGID_814"), ex );
						return;
					}
					Response.Redirect( Globals.OrgAdminPath );

					// That's it!
					break;
				}
				case "remove":
				{
					IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
					string siteName = (string)e.CommandArgument;
					try 
					{
						// The key is read back from the login-level data set above, so it matches
						// siteName. The operation id goes to the status page along with list.aspx
						// and a force_delete.aspx URL that carries the encoded name.
						string opid = ProvEngine.AsyncDeleteSite(new OUKey((string)Globals.LoginLevelData[ "siteName" ]), false);
						string returnUrl =  string.Format("force_delete.aspx?siteName={0}",HtmlUtil.UrlEncode(siteName));
						ISPAdminGlobals.RedirectToAsyncStatusPage(opid, "list.aspx", returnUrl);
					}
					catch( System.Threading.ThreadAbortException ex ) 
					{
						// Response.Redirect ends the request by raising ThreadAbortException;
						// rethrowing it keeps the general handler below from reporting it as a
						// failed removal.
						throw ex;
					}
					catch(Exception ex)
					{
						Minonex.WVH.SDPException ex2 = ex as Minonex.WVH.SDPException;
						// Only an SDPException whose detail type ends with
						// CannotAccessServicesException leads to the forced-deletion page. The
						// false argument to Redirect lets the method continue instead of aborting
						// the thread. Every other failure is shown as an error.
						if (ex2 != null && ex2.ExcDetails.Type.EndsWith("CannotAccessServicesException")) 
							Context.Response.Redirect("force_delete.aspx", false);
						else
							SetErrorMessage( _("MSGID_730"), ex );
					}
					break;

				}
				default:
					// bad actions will be skipped silently
					break;
			}
		}
		#endregion

		public override void RenderForm()
		{
			Html html = new Html();
			SitesList sitesList = new SitesList();
			this.HelpId = "list_organizations";

			sitesList.Command += new CommandEventHandler(this.ActionHandler);
			sitesList.DataSource = new SitesListData();


			if (Globals.IsOperations)
				sitesList.GlobalActions.Add( new ToolbarLink( _("MSGID_34"),"add_org.aspx"));

			html += sitesList;

			this.SetHtml(html);
		}

	}

	#region class SitesList
	internal class SitesList : Fliplist
	{


		protected override void OnInit(EventArgs e) {
			this.ID = "sites";
			this.Title = _("MSGID_33");


			// Matches rows with both flags at 1 and a suspend count of 0.
			Comparison[ ] servicesEnableFilter = new Comparison[ 3 ] {

				new Comparison("EnableServices", 1),
				new Comparison("AdministrativeAccess", 1),
				new Comparison("SuspendCount", 0)
			};

			// Show units operating under limited access mode
			CompositeComparison notEnabled = new CompositeComparison(
				new Comparison("EnableServices", 0),
				new Comparison("AdministrativeAccess", 0));
			// As a disjunction, notEnabled matches when either flag is 0, and limitedAccess also
			// matches any non-zero suspend count. For example, EnableServices 1,
			// AdministrativeAccess 1 and SuspendCount 2 lands in the limited list.
			notEnabled.disjunction = true;
			notEnabled.nested = false;

			CompositeComparison limitedAccess = new CompositeComparison(
				notEnabled,
				new Comparison("SuspendCount", CompareType.NoEquals, 0));
			limitedAccess.disjunction = true;

			Comparison[ ] servicesDisabledFilter = new Comparison[ 1 ] {

				limitedAccess
			};


			// The first filter carries no comparisons.
			this.Filters.Values = new Filter[ 3 ] {
				new Filter(_("MSGID_276"), new Comparison[ 0 ]),
				new Filter(_("MSGID_992"), servicesEnableFilter),
				new Filter(_("MSGID_283"), servicesDisabledFilter)
			};


			// Add a multi icon column
			MultiStatusColumn status = new MultiStatusColumn("servicesenabled", "administrativeaccess", _("MSGID_261"));
			status.StatusBothToolTip = _("MSGID_613");
			status.StatusOneFirstToolTip = _("MSGID_777");
			status.StatusOneSecondToolTip = _("MSGID_888");
			status.StatusNoneToolTip = _("MSGID_652");
			this.AddColumn(status);

			// Contruct an HLinkColumn for the display name
			HLinkColumn yourname = new HLinkColumn("displayname", _("MSGID_1035"));
			// get ready to pass the site's shortname to the URL
			yourname.DataNavigateUrlField = "shortname";
			// change the site page
			yourname.DataNavigateUrlFormatString = "overview.aspx?siteName={0}";

			this.AddColumn(yourname, true, true, false);

			// With short names, the login column shows the name field; without them, it shows
			// shortname. Both link to the overview page by shortname.
			if (Globals.HasShortName) {

				HLinkColumn loginName = new HLinkColumn("name", _("MSGID_933"));
				loginName.DataNavigateUrlField = "shortname";
				loginName.DataNavigateUrlFormatString = "overview.aspx?siteName={0}";

				this.AddColumn(loginName, true, true, false);
			} else {
				HLinkColumn loginName = new HLinkColumn("shortname", _("MSGID_933"));
				loginName.DataNavigateUrlField = "shortname";
				loginName.DataNavigateUrlFormatString = "overview.aspx?siteName={0}";
				this.AddColumn(loginName, true, true, false);
			}

			// Adding "Safe Delete id" column, as a hyperlink.
			if (Globals.HasShortName) 
			{

				HLinkColumn safeDeleteId = new HLinkColumn("shortname", _("MSGID_157AFE80"));
				// get ready to pass the site's shortname to the URL
				safeDeleteId.DataNavigateUrlField = "shortname";
				// change the site page
				safeDeleteId.DataNavigateUrlFormatString = "overview.aspx?siteName={0}";

				this.AddColumn(safeDeleteId, true, true, false);
			}

			// Services column
			if (Globals.HasServices)
			{
				IconsColumn services = new IconsColumn("services", _("MSGID_23"));

				this.AddColumn(services);
			}
			// Actions are keyed by shortname. Delete, edit and dive-in are added only for
			// operations users, and the separate service-edit link only when HasServices is off.
			ActionsColumn actionsCol = new ActionsColumn("shortname", _("MSGID_892"));

			// special task, dive-in and the edits

			actionsCol.Actions += (IAction )new ActionLink( ActionType.dive, "overview.aspx?siteName={0}" );

			if (Globals.IsOperations)
			{
				actionsCol.Actions += new LanmeFen.UI.Fliplist.Action( ActionType.delete );

				actionsCol.Actions += (IAction )new ActionLink( ActionType.edit, "edit_org.aspx?siteName={0}" );

			}

			// services
			if (!Globals.HasServices) 
			{
				actionsCol.Actions += new ActionLink( "editsvc", 
					_("MSGID_36"), 
					"org_service_edit.aspx?siteName={0}");
			}

			if (Globals.IsOperations) 
			{
				actionsCol.Actions += new LanmeFen.UI.Fliplist.Action( ActionType.diveIn );

				actionsCol.diveInMessage = _("MSGID_717");
			}

			// Column commands go to ParentCommandHandler; on the page, ActionHandler acts on the
			// command names remove and diveIn.
			actionsCol.Command += new CommandEventHandler(this.ParentCommandHandler);
			actionsCol.ItemStyle.Width = new Unit(120, UnitType.Pixel);
			this.AddColumn((DataGridColumn)actionsCol);
		}
	}
	#endregion
}
