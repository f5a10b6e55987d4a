/*
 * Edits one stored email template chosen by id. The id comes from the query string or, failing
 * that, from login-level data. OnLoad fetches the matching template on first load and fills the
 * form. RenderForm builds the form and picks a title and a values table from the template's name.
 * template_name and m_template are shared between OnLoad and RenderForm, so the name must be set
 * before child controls are built.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.WVH;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.CP.email_templates;

namespace Minonex.CP.ispadmin.email_templates
{
	public partial class edit_template : ISPAdminPage
	{
		int	    templateID;
		private string template_name = "";
		private EditTemplateForm2 m_template;

		override protected void OnInit(EventArgs e)
		{
			ReadQueryString();
			base.OnInit(e);
		}

		protected virtual void ReadQueryString()
		{
			// A query value, when present, overwrites the stored one, so later requests that
			// arrive without the parameter reuse the same id.
			if( Request.QueryString["templateid"] != null )
			{
				Globals.LoginLevelData["templateid"] = Request.QueryString["templateid"];
			}
			// int.Parse throws here, during OnInit, if neither source yields a numeric id.
			templateID = int.Parse( Globals.LoginLevelData["templateid"] as string); 
		}

		protected override void OnLoad(EventArgs e)
		{
			if( !Page.IsPostBack )
			{
				LocalLog.Log("Editing Email Template");
				SearchObject so = new SearchObject();
				so.AddComparison( "EmailTemplateID", templateID.ToString() );
				EmailTemplateList templateList = ((IProvEngine)ProvEngine).GetEmailTemplates(so);
				// Only the first match is used. template_name is set here, before
				// EnsureChildControls, because RenderForm's switch reads it and m_template is only
				// created there.
				template_name = templateList.entries[0].Name;
				EnsureChildControls();
				m_template.LoadData(templateList.entries[0].FromAddress,
					templateList.entries[0].Subject,
					templateList.entries[0].Data);
				Globals.LoginLevelData["EmailTemplateName"] = 
					string.Format(_("MSGID_696"), 
						_(templateList.entries[0].DisplayName),
					_("MSGID_2112") );
			}
			base.OnLoad(e);
		}

		public override void RenderForm()
		{
			// main html container object
			Html h = new Html();
		
			m_template = new EditTemplateForm2();
			m_template.Mode = FormTableMode.NEW;
			m_template.Command += new CommandEventHandler(OnClick);
			m_template.Title = " ";
			HelpId = "changing_email_templates";

			// add form control
			h += m_template;
			h += HtmlUtil.Br();

			EmailTemplateHelper.EmailTemplateType templateType;
			// On postback OnLoad skips the lookup, so template_name is still empty and the default
			// case leaves the title as a blank and asks for the None values table.
			switch(template_name)
			{
				case "add_reseller":
					templateType = EmailTemplateHelper.EmailTemplateType.Add_Reseller_Template;
					m_template.Title = _("MSGID_456");
					break;
				case "add_org":
					templateType = EmailTemplateHelper.EmailTemplateType.Add_Organization_Template;
					m_template.Title = _("MSGID_115");
					break;
				case "delete_reseller" :
					templateType = EmailTemplateHelper.EmailTemplateType.Delete_Reseller_Template;
					m_template.Title = _("MSGID_396");
					break;
				case "delete_org":
					templateType = EmailTemplateHelper.EmailTemplateType.Delete_Organization_Template;
					m_template.Title = _("MSGID_128");
					break;
				default:
					templateType = EmailTemplateHelper.EmailTemplateType.None;
					break;
			}

			h += EmailTemplateHelper.INSTANCE.GetValuesTable(templateType);
			
			SetHtml(h);
		}
	}
}
