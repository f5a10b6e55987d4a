/*
 * Abstract user-control base that sends each Load event to PageLoad_Once on the first request or
 * to PageLoad_Subsequent on a postback, and then always calls RenderForm, so subclasses override
 * only these empty hooks. SetHtml appends the controls built from an Html object, and
 * SetErrorMessage records a backend error on the hosting page rather than on this control.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

using System.Web.Security;
using System.Web.Caching;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;

namespace LanmeFen.UI
{
    public abstract class BaseUserControl : UserControl
    {
        public bool HasBackendError = false;
        public string BackendErrorMessage = "";

        public BaseUserControl()
        {
            this.Load += new System.EventHandler(BaseWebForm_Page_Load);
        }

        private void BaseWebForm_Page_Load(object sender, System.EventArgs e)
        {
            if (IsPostBack)
            {
                PageLoad_Subsequent();
            }
            else
            {
                PageLoad_Once();
            }

            RenderForm();
        }

        public virtual void RenderForm()
        {			
        }

        public virtual void PageLoad_Once()
        {
        }

        public virtual void PageLoad_Subsequent()
        {
        }

        public void SetHtml(Html html)
        {
            ICollection controls = html.RenderToControls();
            foreach (Control c in controls)
            {
                Controls.Add(c);
            }
        }

        public void SetErrorMessage(string msg)
        {
            // The cast throws InvalidCastException when the hosting page is not a BaseWebForm;
            // this control's own HasBackendError fields are left as they are.
            BaseWebForm page = (BaseWebForm)this.Page;
            page.HasBackendError = true;
            page.BackendErrorMessage = msg;
        }
    }

}
