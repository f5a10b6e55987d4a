/*
 * Shows a site's SSL settings in a read-only form. ReadQueryString marks whether the page was
 * reached from an assign step. On the first load, OnLoad stores the require-SSL flag and the
 * certificate details in view state. The certificate comes from the session entry "view" after an
 * assign step, and from the backend otherwise. RenderForm copies both stored values into the
 * SSLViewForm it creates, and OnLoad then calls LoadForm on that form, so the form must exist by
 * then.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Minonex.AbstractAPIs;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.Services;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// Summary description for w3svc_ssl_view.
	/// </summary>
	public class w3svc_ssl_view : W3svcOrgAdminPage
	{
		private bool fromAssign = false;

		private SSLViewForm m_SSLForm;

		protected override void ReadQueryString()
		{
			base.ReadQueryString();
			string strFromAssign = Request["fromassign"];
			// Only the exact string "1" sets the flag; a missing parameter or any other value
			// leaves it false.
			if ((strFromAssign != null) && (strFromAssign == "1"))
			{
				fromAssign = true;
			}
		}

		protected bool RequireSSLFlag
		{
			get
			{
				// Convert.ToBoolean returns false for a null entry, so the flag reads false until
				// it has been stored, or if reading it from the backend failed.
				return Convert.ToBoolean(ViewState["RequireSSLFlag"]);
			}
			set
			{
				ViewState["RequireSSLFlag"] = value;
			}
		}

		protected W3SVCSSLCertificate CertProps
		{
			get
			{
				// The as-cast yields null when the entry is missing or holds another type.
				return ViewState["CertProps"] as W3SVCSSLCertificate;
			}

			set
			{
				ViewState["CertProps"] = value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			if(!IsPostBack)
			{
				// Do not change the loading order of the following 2 try-catch block!
				try
				{
					RequireSSLFlag = VSCBackend.GetRequiresSSLFlag();
				}
				catch (Exception err)
				{
					this.SetErrorMessage (this._("MSGID_WVH_35886964")/*Cannot retrieve SSL attributes*/, err);
				}
				
				try
				{
					if (fromAssign == true)
					{
						// A missing session entry casts to null, while an object of another type
						// throws and is caught below.
						CertProps= (W3SVCSSLCertificate)Context.Session["view"];
					}
					else
					{
						CertProps = VSCBackend.SSLGetSiteCertInfo();
					}
				}
				catch
				{
					// Any failure leaves the form without certificate details instead of showing
					// an error message.
					CertProps = null;
				}

				EnsureChildControls();
				try
				{
					m_SSLForm.LoadForm();
				}
				
				catch (Exception err)
				{
					this.SetErrorMessage (_("MSGID_WVH_35886964")/*Cannot retrieve SSL attributes*/, err);
				}
			}
		}

		public override void RenderForm()
		{
			SetDiveInToolbar(new SSLSingularToolbar());			
			Html html = new Html();
			m_SSLForm = new SSLViewForm ();
			m_SSLForm.CertProps = CertProps;
			m_SSLForm.RequiresSSL = RequireSSLFlag;
			m_SSLForm.Title = _("MSGID_WVH_1014721E")/*SSL Settings*/;
			m_SSLForm.Mode = FormTableMode.View;
            HelpId = "iis_view_ssl_requests";
			html += m_SSLForm;
			SetHtml(html);
		}
	}
}
