/*
 * Read-only page showing the working user's details, followed by end-user information supplied by
 * service components. RenderForm loads the user through GetUser and fills a view-mode UsersForm
 * with the user's service options. Page_Load then loads the form values on the first request.
 * CreateGetEndUserInformationForm builds a second table with a subtitle per component that
 * returned items and one EndUserInfoRow per item. It returns null when nothing was added, so the
 * page leaves that table out.
 */
namespace Minonex.CP.useradmin.summary
{
	using System;
	using System.Web.SessionState;
	using Minonex.WVH;
	using LanmeFen.UI.FormTable;
	using Minonex.CP;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using LanmeFen.UI;
	using Minonex.CP.Lib;
	using Minonex.WVH.ServiceFrontendPlugin;
	using LanmeFen;
	using System.Collections;
	using System.Text;

	public class overview : UserAdminPage
	{
		// The userid of the user we are getting.
		// We do so because this page may be called
		// from a reseller editing a user or a user 
		// editing his own page.
		private string userName;
			
		private UsersForm m_user_form;
		private UserInfo info;
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			userName = Minonex.CP.Lib.Globals.WorkingUsername;
			if (!Page.IsPostBack)
			{
				// Runs RenderForm, which sets info and m_user_form, before LoadForm uses them.
				EnsureChildControls();
				m_user_form.LoadForm(info);
			}
		}


		private void GetUser()
		{
			info = new UserInfo();
			try
			{
				// If the lookup throws, the error is stored in the session so it survives the
				// redirect to the default page.
				info = ConnectionManager.CurrentProvEngine().GetUserInfo(new UserKey(userName));
			}
			catch (Exception ex)
			{
				SetSessionErrorMessage( _("Unable to retrieve user details."), ex );
				Response.Redirect("../default.aspx");
			}
		}


		public override void RenderForm()
		{
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();

			base.SetDiveInToolbar(new UserSingularToolbar());
			// GetUser reads userName, so it is set here before the call.
			userName = Minonex.CP.Lib.Globals.WorkingUsername;

			GetUser();

			m_user_form = new UsersForm();
			HelpId = "view_settings";
			// UsersForm iterates these when mapping values, so they are assigned before LoadForm.
			m_user_form.services = info.ServiceOptions;
			m_user_form.Title = _("Overview");
			m_user_form.Mode = FormTableMode.View;
			m_user_form.HasButtons = false;
			html += m_user_form;
			
			FormTable formCreateQuery = CreateGetEndUserInformationForm(info);
			if (formCreateQuery != null)
			{
				html += HtmlUtil.Br();
				html += formCreateQuery;
			}
			
			SetHtml(html);
		}

		protected FormTable CreateGetEndUserInformationForm(UserInfo userinfo)
		{
			bool dataDisplayed = false;
			FormTable form = new FormTable();
			form.Title = _("Services");
			form.HasButtons = false;
			form.Mode = FormTableMode.View;

			foreach (VirtualServiceComponentUserData vscu in userinfo.ServiceOptions)
			{
				// Tracks whether this component's subtitle has been added, so a subtitle appears
				// only for components with at least one item.
				bool firstRow = false;
				// The component context is set before its data is resolved, in case its properties
				// read that context.
				VSCUGlobals.SetVirtualServiceComponentUserContext(vscu);
				IVirtualServiceComponentUser vscuData = Minonex.CP.services.ServiceManager.GetVirtualServiceComponentUser(vscu);
				if (vscuData != null)
				{
					EndUserInformation[] eInfo = null;
					try
					{
						// A component whose EndUserInformation is null or throws is skipped, and
						// the exception is only traced.
						eInfo = vscuData.EndUserInformation;
						if (eInfo == null)
							continue;
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.WriteLine("Error getting virtual service user info: "+ex.Message);
						continue;
					}

					foreach (EndUserInformation info in eInfo)
					{
						if (!firstRow)
						{
							form.Rows.Add(new SubtitleRow(_(vscu.DisplayName)));
							firstRow = true;
						}
						form.Rows.Add(new EndUserInfoRow(info.Title, info.InfoLines));
						dataDisplayed = true;
					}
				}
			}

			// Returning null tells RenderForm to omit the services table and its preceding line
			// break.
			if (dataDisplayed)
				return form;

			return null;
		}


		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

	}

	#region class EndUserInfoRow
	class EndUserInfoRow : FormTableStaticRow
	{
		// Attributes
		protected string _label;
		protected ArrayList _infoList;


		/// <summary>
		/// Keeps a reference to the given list rather than a copy.
		/// </summary>
		public EndUserInfoRow(string label, ArrayList infoList)
		{
			_label = label;
			_infoList = infoList;
		}

		public override void CreateOverviewRow (TableRow row)
		{
			row.Cells.Add(CreateTextCell(_label, 30));
			StringBuilder infoBuilder = new StringBuilder();
			// Each line goes through HtmlUtil.Encode and the lines are joined with "<br>". Two
			// lines therefore render as first<br>second, and only the separators are raw markup.
			foreach (string s in _infoList)
			{
				if (infoBuilder.Length != 0) infoBuilder.Append("<br>");
				infoBuilder.Append(HtmlUtil.Encode(s));
			}
			row.Cells.Add(CreateTextCell(infoBuilder.ToString(), 70));
		}

		private TableCell CreateTextCell(string text, int width)
		{
			TableCell cell = new TableCell();
			// The label cell takes 30 percent of the width and the value cell 70.
			cell.Width = Unit.Percentage(width);
			cell.VerticalAlign = VerticalAlign.Top;
			Label l = new Label();
			cell.Controls.Add(l);
			l.Text = text;
			l.EnableViewState = false;

			return  cell;
		}
	}
	#endregion


}
