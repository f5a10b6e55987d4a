using System;
using System.Collections;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Navigation;
using Minonex.CP.Lib.Commands;
using Minonex.WVH;

namespace Minonex.CP.Lib.Pages
{
	/// <summary>
	/// The base of the administrators' and users' pages. When a page starts it is
	/// sent to the login page if the session holds no login (it timed out), and back
	/// to its area's home if the login lacks the roles the page's SecRoleAccess asks
	/// for. SetHtml puts the page's controls into the chrome (TwoColumnPageFrame):
	/// the banner, the top navigation (home, log out), the login information and the
	/// role's menu in the left column, and above the content the dive-in toolbar,
	/// the back-end message summary and the page's help link.
	/// </summary>
	public class NavBaseForm : BaseWebForm
	{
		private TwoColumnPageFrame m_Frame;
		private Panel m_PageContent;
		private PlaceHolder m_ToolBarHolder = new PlaceHolder();
		private PlaceHolder m_HelpHolder = new PlaceHolder();
		private IEToolbar m_TopToolBar;
		private string m_HelpId;

		/// <summary>The address of the page the task status page's history link goes to.</summary>
		public string HistoryTrailUrl;

		public NavBaseForm()
		{
			CssFiles.Add(Globals.CssPath + "/styles/blue/styles.css");
		}

		/// <summary>The page's topic in the online help.</summary>
		public string HelpId
		{
			get { return m_HelpId; }
			set { m_HelpId = value; }
		}

		/// <summary>The engine connection of the current login level.</summary>
		public IProvEngineConn ProvEngine
		{
			get { return ConnectionManager.CurrentProvEngine(); }
		}

		/// <summary>The login of the current login level.</summary>
		public LoginInfo Login
		{
			get { return ProvEngine.Login; }
		}

		/// <summary>The toolbar of the object the page shows, above the content.</summary>
		public IEToolbar TopToolBar
		{
			get { return m_TopToolBar; }
			set
			{
				m_TopToolBar = value;
				m_ToolBarHolder.Controls.Clear();
				if (value != null)
					m_ToolBarHolder.Controls.Add(value);
			}
		}

		public bool HasTopToolBar
		{
			get { return m_ToolBarHolder.Visible; }
			set { m_ToolBarHolder.Visible = value; }
		}

		/// <summary>Shows the toolbar of the object that the page dives into.</summary>
		public void SetDiveInToolbar(IEToolbar toolbar)
		{
			TopToolBar = toolbar;
			HasTopToolBar = toolbar != null;
		}

		/// <summary>The same for a toolbar its page holds as a plain control (the user template overview's).</summary>
		public void SetDiveInToolbar(WebControl toolbar)
		{
			SetDiveInToolbar((IEToolbar) toolbar);
		}

		/// <summary>Whether the login holds one of the roles (see SecRoleAccess).</summary>
		public bool RequireRole(SecondaryLoginRole role)
		{
			return SecRoleAccess.IsGranted(ProvEngine.Login, role);
		}

		/// <summary>Handles the commands of the page's forms; pages override it.</summary>
		public virtual void Action_Handler(object sender, CommandEventArgs e)
		{
		}

		/// <summary>The kinds of login (Reseller, Organization, User) the page works for.</summary>
		public virtual string[] GetUserList()
		{
			return new string[0];
		}

		/// <summary>The role's menu, shown in the left column.</summary>
		protected virtual CommandBar Menu
		{
			get { return null; }
		}

		/// <summary>The window the chrome's links open in; null for the same one.</summary>
		protected virtual string DefaultTarget
		{
			get { return null; }
		}

		protected override void OnPreInit(EventArgs e)
		{
			base.OnPreInit(e);
			if (ConnectionManager.IsStackEmpty)
			{
				FormsAuthentication.SignOut();
				Response.Redirect(Globals.LoginPath, true);
			}
			if (!SecRoleAccess.IsGranted(ProvEngine.Login, GetType()))
			{
				Session["errorMessage"] = _("MSGID_15CA2814"); // You dont have the permissions
				Response.Redirect(Globals.CurrentRootPath, true);
			}
			if (GetType().IsDefined(typeof(ReturnPointSaver), true))
				Globals.LoginLevelData["ReturnPoint"] = Request.RawUrl;
		}

		/// <summary>Puts the page's controls into the chrome (built on the first call).</summary>
		public override void SetHtml(Html html)
		{
			if (m_Frame == null)
			{
				m_Frame = new TwoColumnPageFrame();
				PrepareBannerCanvas(m_Frame.Banner);
				PrepareTopNavigation(m_Frame.TopNavigation);
				PrepareLoginInfo(m_Frame.Login);
				PrepareTaskboxes(m_Frame.TaskBoxes);

				Panel secondLevelNav = new Panel();
				secondLevelNav.CssClass = "secondLevelNav";
				m_Frame.Content.Controls.Add(secondLevelNav);
				m_Frame.Content.Controls.Add(m_ToolBarHolder);
				m_Frame.Content.Controls.Add(new BackendMsgSummary());
				m_Frame.Content.Controls.Add(m_HelpHolder);
				m_PageContent = new Panel();
				m_Frame.Content.Controls.Add(m_PageContent);
				AddControls(m_PageContent, html);

				PrepareSecondLevelNav(secondLevelNav, html);
				PrepareFrame(m_Frame, html);
				form.Controls.Add(m_Frame);
			}
			else
			{
				AddControls(m_PageContent, html);
			}
		}

		private static void AddControls(Control parent, Html html)
		{
			foreach (Control control in html.RenderToControls())
				parent.Controls.Add(control);
		}

		protected override void OnPreRender(EventArgs e)
		{
			if (m_HelpId != null && m_HelpId != "")
				m_HelpHolder.Controls.Add(new ContextHelp(m_HelpId).getAnchor());
			base.OnPreRender(e);
		}

		/// <summary>Lets the page hide or fill parts of the chrome.</summary>
		protected virtual void PrepareFrame(IBasePageFrame frame, Html html)
		{
		}

		protected virtual void PrepareBannerCanvas(Panel parent)
		{
		}

		/// <summary>The links across the top: the area's home, and log out (or leave the dive-in).</summary>
		protected virtual void PrepareTopNavigation(Panel parent)
		{
			TopLevelNavigationBar bar = new TopLevelNavigationBar();
			string target = DefaultTarget;
			if (target == null)
				target = "";
			bar.AddLink("home", _("MSGID_NAV_HOME"), Globals.CurrentRootPath, false, target);
			string logout = Globals.IsAutoLoggedIn ? _("MSGID_NAV_EXIT") : _("MSGID_NAV_LOGOUT");
			bar.AddLink("logout", logout, Globals.ApplicationPath + "/login/Logout.aspx", false, target);
			parent.Controls.Add(bar);
		}

		/// <summary>A second row of navigation above the content; pages may fill it.</summary>
		protected virtual void PrepareSecondLevelNav(Control parent, Html content)
		{
		}

		/// <summary>Who is logged in, and for a dive-in who dived in.</summary>
		protected void PrepareLoginInfo(Panel parent)
		{
			parent.Controls.Clear();
			Label login = new Label();
			login.CssClass = "loginInfo-text";
			login.Text = HtmlUtil.Encode(string.Format(_("MSGID_NAV_LOGGEDIN"), Globals.WorkingUsername));
			parent.Controls.Add(login);
			if (Globals.IsAutoLoggedIn)
			{
				parent.Controls.Add(HtmlUtil.Br());
				Label master = new Label();
				master.CssClass = "loginInfo-text";
				master.Text = HtmlUtil.Encode(string.Format(_("MSGID_NAV_DIVEDIN"), Globals.MasterUsername));
				parent.Controls.Add(master);
			}
		}

		/// <summary>The role's menu: a box for each of its sections with the commands the login may use.</summary>
		protected void PrepareTaskboxes(Panel parent)
		{
			parent.Controls.Clear();
			CommandBar menu = Menu;
			if (menu == null)
				return;
			foreach (CommandBar section in menu.CommandBars)
			{
				MinonexTable box = new MinonexTable();
				box.TitleRow.Text = section.Name;
				bool any = false;
				foreach (Command command in section.Commands)
				{
					if (!command.Status())
						continue;
					HyperLink link = new HyperLink();
					link.Text = HtmlUtil.Encode(command.Name);
					link.NavigateUrl = command.NavigationUrl;
					if (command.Target != "")
						link.Target = command.Target;
					else if (DefaultTarget != null)
						link.Target = DefaultTarget;
					TableRow row = new TableRow();
					TableCell cell = new TableCell();
					cell.CssClass = "taskBox-item";
					cell.Controls.Add(link);
					row.Cells.Add(cell);
					box.Rows.Add(row);
					any = true;
				}
				if (any)
				{
					parent.Controls.Add(box);
					parent.Controls.Add(new LanmeFen.UI.Controls.SpacerVertical());
				}
			}
		}
	}
}
