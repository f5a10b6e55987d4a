using System;
using System.Collections;
using System.Web.UI.WebControls;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.email_templates
{
	/// <summary>
	/// The half of the ISP admin's template edit page that handles its form's buttons
	/// (as the site admin's twin does): the form's "add" button (the page shows it in
	/// NEW mode) or "save" hands the template to the engine and goes back to the list,
	/// Cancel goes back at once.
	/// </summary>
	public partial class edit_template
	{
		private void OnClick(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "add":
				case "save":
					try
					{
						if (Page.IsValid)
						{
							IDictionary values = m_template.GetData();
							((IProvEngine)ProvEngine).SetEmailTemplateData(templateID, (string)values["fromAddress"],
								(string)values["subject"], (string)values["data"]);
							Context.Response.Redirect("list_templates.aspx", false);
						}
					}
					catch (Exception ex)
					{
						SetErrorMessage(_("MSGID_658"), ex);
					}
					break;
				case "cancel":
					Context.Response.Redirect("list_templates.aspx");
					break;
			}
		}
	}
}
