/*
 * Edits one stored email template, chosen by the templateid query value or, on later requests, by
 * the copy kept in LoginLevelData. OnInit loads the template record so its name and display name
 * are known before the form is built. OnLoad fills the form on the first request. The save command
 * writes the edited sender, subject and body back through the provisioning engine and then returns
 * to the template list.
 */
#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections;
using Minonex.Web.UI.WebControls.Edit;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen.WVH;
using Minonex.CP.email_templates;
using Minonex.CP.Lib;
using Minonex.CP.Lib.UI;
using Minonex.CP.Lib.Serialize;
using Minonex.CP.Lib.Serialize.Xslt;
using Minonex.CP;

#endregion

namespace Minonex.CP.siteadmin.email_templates {
	#region class edit_template
	/// <summary>
	/// </summary>
	public class edit_template : SiteAdminPage {
		private int templateID;
		private string template_name = "";
		private string template_display_name = "";
		private EditTemplateForm2 m_template;

		private EmailTemplateList etl;

		protected override void OnInit(EventArgs e) {
			ReadQueryString();
			// a postback builds the form (whose variables table the template's name picks) before OnLoad
			SearchObject si = new SearchObject();
			si.AddComparison("EmailTemplateID", templateID.ToString());

			etl = ProvEngine.GetEmailTemplates(si);
			// Only the first matching entry is used: its name picks the variables table in
			// RenderForm and its display name goes into the title.
			template_name = etl.entries[0].Name;
			template_display_name = etl.entries[0].DisplayName;
			base.OnInit(e);
		}

		/// <summary>
		/// Reads the query string and initializes the corresponding 
		/// private variables.
		/// </summary>
		protected virtual void ReadQueryString() {
			// Keeping the id in LoginLevelData lets postbacks without the query string edit the
			// same template; int.Parse throws if no numeric id was stored.
			if(Request.QueryString["templateid"]!=null)
				Globals.LoginLevelData["templateid"] = Request.QueryString["templateid"];

			templateID = int.Parse(Globals.LoginLevelData["templateid"] as string);
		}

		protected override void OnLoad(EventArgs e) {
			if (!Page.IsPostBack) {
				LanmeFen.LocalLog.Log( "Editing Email Template" );
				// m_template is assigned only in RenderForm, so the child controls must be built
				// before LoadData fills the form.
				EnsureChildControls();
				m_template.LoadData(etl.entries[0].FromAddress, etl.entries[0].Subject, etl.entries[0].Data);
				Globals.LoginLevelData["EmailTemplateName"] = String.Format( _("MSGID_696"), _(etl.entries[0].DisplayName), _("MSGID_2112") );
			}
			
			base.OnLoad (e);
		}

		private void OnClick( object sender, CommandEventArgs e ) {
			switch ( e.CommandName ) {
				case "save":
					try {
						if(Page.IsValid)	{
							IDictionary IDT = m_template.GetData();

							string newFromAddress = (string)IDT["fromAddress"];
							string newSubject = (string)IDT["subject"];
							string newData = (string)IDT["data"];

							ProvEngine.SetEmailTemplateData(templateID, newFromAddress, newSubject, newData);

							// Passing false keeps the redirect from ending the response inside the
							// try block.
							Context.Response.Redirect("list_templates.aspx", false);
						}
					} catch(Exception ex) {
						SetErrorMessage( _("MSGID_658"), ex);
					}
					break;
				case "cancel":
					Context.Response.Redirect("list_templates.aspx");
					break;
			}

		}

		public override void RenderForm() {
			Html myHtm = new Html();

			m_template = new EditTemplateForm2();
			m_template.Mode = FormTableMode.DataInput;
			string template_type_title = "";
			// A display name of Welcome, for example, gives the title suffix " (Welcome)"; an
			// empty or null name adds nothing.
			if( ( template_display_name != "" ) && ( template_display_name != null ) ) {
				template_type_title = " (" + template_display_name + ")";
			}
			m_template.Title = _("MSGID_528") + template_type_title;
			HelpId = "changing_email_templates";	

			m_template.Command += new CommandEventHandler( OnClick );
			myHtm += m_template;

			EmailTemplateHelper.EmailTemplateType templateType;
			// Only add_user and delete_user have their own variables table; any other name gets
			// the None table.
			switch( template_name ) {
					case "add_user":
						templateType = EmailTemplateHelper.EmailTemplateType.Add_User_Template;
						break;
					case "delete_user":
						templateType = EmailTemplateHelper.EmailTemplateType.Delete_User_Template;
						break;
					default:
						templateType = EmailTemplateHelper.EmailTemplateType.None;
						break;
			}
			myHtm += HtmlUtil.Br();            
			myHtm += EmailTemplateHelper.INSTANCE.GetValuesTable( templateType );

			SetHtml( myHtm );
		}

	}
	#endregion
}
