using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.I18N;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// The ISP admin's global search box, shown above each ispadmin page's content:
	/// a text field and a button that opens the global search page
	/// (common/widgets/globalsearch/search.aspx) for the text typed.
	/// </summary>
	public class GlobalSearchBox : WebControl, INamingContainer
	{
		private TextBox m_Text;
		private string m_Value;

		public GlobalSearchBox()
		{
			ID = "globalsearch";
		}

		/// <summary>The text in the box.</summary>
		public string CurrentValue
		{
			get
			{
				if (m_Text != null)
					return m_Text.Text;
				return m_Value;
			}
			set
			{
				m_Value = value;
				if (m_Text != null)
					m_Text.Text = value;
			}
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			CssClass = "globalSearch";
			m_Text = new TextBox();
			m_Text.ID = "SearchValue";
			if (m_Value != null)
				m_Text.Text = m_Value;
			Controls.Add(m_Text);
			Button go = new Button();
			go.ID = "go";
			go.Text = GlobalStrings.GetString("MSGID_SEARCH_GO");
			go.CausesValidation = false;
			go.Click += new EventHandler(Go_Click);
			Controls.Add(go);
		}

		private void Go_Click(object sender, EventArgs e)
		{
			string value = m_Text.Text == null ? "" : m_Text.Text.Trim();
			Page.Response.Redirect(Globals.ApplicationPath + "/common/widgets/globalsearch/search.aspx?SearchValue="
				+ HttpUtility.UrlEncode(value), true);
		}
	}
}
