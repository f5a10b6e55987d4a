/*
 * Provides a base page that adds the browser title and stylesheet links to the page head, finds
 * the server form, and hands first-load and postback work to subclasses while marking every
 * response as not cacheable. Subclasses set BrowserTitle, CssFiles and IsMultipart before child
 * controls are created, then fill the form through RenderForm, SetHtml and the PageLoad hooks.
 * Backend errors are recorded on the page, or in Session to survive a redirect, and
 * BackendMsgSummary reads both, along with failed validators, when it renders an alert box.
 * Per-form data can be cached under a GUID kept in ViewState, and numbers from static counters
 * feed LogPrefix.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using LanmeFen.UI.I18N;
using LanmeFen.UI.Controls;


namespace LanmeFen.UI {
   public class BaseWebForm : Page, IGlobalization {
      protected System.Web.UI.HtmlControls.HtmlForm form;
      public bool HasBackendError;
      public string BackendErrorMessage = "";
      public string BrowserTitle;
      public ArrayList CssFiles = new ArrayList();
      /// <summary>
      /// CssFile is a single-sheet view of CssFiles: the getter returns the first entry, or an
      /// empty string when the list is empty, and the setter replaces the whole list with just this
      /// value.
      /// </summary>
      public string CssFile {
         get {
            if ( 0 == CssFiles.Count ) {
               return "";
            }
            return CssFiles[0] as string;
         }

         set {
            CssFiles.Clear();
            CssFiles.Add(value);
         }
      }

      /// <summary>
      /// When true, CreateChildControls sets the form's enctype to multipart/form-data, so it must
      /// be set before child controls are created to take effect.
      /// </summary>
      public bool IsMultipart;
       
      /// <summary>
      /// Set to true only after Validate has run both the controlled-validation pass and base
      /// validation.
      /// </summary>
      public bool validated;

      #region Localization
      
      public string _(string str)
      {
         return GlobalStrings.GetString(str);
      }

      #endregion

      /// <summary>
      /// Because the handler is attached to Load here, the base Page_Load logic runs for every
      /// derived page without the page having to call it.
      /// </summary>
      public BaseWebForm() {
         Load += new EventHandler(BaseWebForm_Page_Load);
      }

      public string GetApplicationPath() {
         return this.Context.Request.ApplicationPath;
      }

      public string GetImagesPath() {
         return (GetApplicationPath() + "/images/");
      }

      public string ImagePath(string imageUrl) {
         return (GetApplicationPath() + "/images/" + imageUrl);
      }

      /// <summary>
      /// Only top-level controls are scanned. The HtmlForm becomes the target for FindControlByID
      /// and SetHtml, and only the first LiteralControl, which must contain the head markup, gets
      /// the title and CSS links. RenderForm runs last, so subclasses can rely on form being set
      /// there.
      /// </summary>
      protected override void CreateChildControls() {
         base.CreateChildControls();

         bool added = true;
         foreach (Control control in Controls) {
            if (control is HtmlForm) {
               form = (HtmlForm) control;
               if (IsMultipart) {
                  form.Enctype = "multipart/form-data";
               }
            }
            if (control is LiteralControl) {
               if (added) {
                  string metaData = "<title>" + BrowserTitle + "</title>";
                  foreach (string file in CssFiles) {
                     metaData = metaData + "<LINK href=\"" + file + "\" type=text/css rel=stylesheet>";
                  }
                  LiteralControl lControl = (LiteralControl) control;
                  // An existing title is removed first so that the injected one is the only title;
                  // because . does not match line breaks, this removes only a title element
                  // written on a single line.
                  lControl.Text = Regex.Replace( lControl.Text, "<title>.*</title>", "", RegexOptions.IgnoreCase );
                  // The closing head tag is searched in lowercase and then uppercase; mixed case
                  // such as </Head> is not found and raises the localized exception.
                  int headIndex = lControl.Text.IndexOf("</head>");
                  if (headIndex == -1)
                     headIndex = lControl.Text.IndexOf("</HEAD>");
                  if (headIndex == -1)
                     throw new Exception(_("MSGID_366"));
                  // Example: with BrowserTitle "Users" and one sheet style.css, the text
                  // <title>Users</title><LINK href="style.css" type=text/css rel=stylesheet> is
                  // inserted just before </head>.
                  lControl.Text = lControl.Text.Insert(headIndex, metaData);
                  added = false;
               }
            }
         }
         RenderForm();
      }

      /// <summary>
      /// The startup script empties the client-side Page_Validators array, so the browser runs no
      /// validators and all checking is left to the server-side Validate override.
      /// </summary>
      protected override void OnPreRender(EventArgs e) {
         base.OnPreRender(e);
         String disableClientValJS = "<script language=JavaScript>Page_Validators = new Array();</script>";
         ClientScript.RegisterStartupScript(this.GetType(), "disableClientValidation", disableClientValJS);
      }

      /// <summary>
      /// These static counters are shared by every page instance in the application domain and
      /// start at 1; they are read and incremented only under a lock on the BaseWebForm type.
      /// </summary>
      private static int _uniqueRequestID = 1;
      private static int _uniqueSessionID = 1;

      private int _requestID = -1;
      
      /// <summary>
      /// Example: a GET to /app/list.aspx in session 3, as request 17, gives "/app/list.aspx GET 3
      /// 17".
      /// </summary>
      public string LogPrefix
      {
         get
         {
            return string.Format("{0} {1} {2} {3}",
                                 Request.Url.AbsolutePath,
                                 Request.RequestType,
                                 this.SessionID,
                                 this.RequestID);
         }
      }

      /// <summary>
      /// Assigned lazily and at most once per page instance using double-checked locking, so a page
      /// that never reads it uses no number; -1 means not yet assigned.
      /// </summary>
      public int RequestID
      {
         get
         {
            if (_requestID == -1)
            {
               lock(this)
               {
                  if (_requestID == -1)
                  {
                     _requestID = GetUniqueRequestID();
                  }
               }
            }
            return _requestID;
         }
      }

      private static int GetUniqueRequestID()
      {
         int retVal;
         lock(typeof(BaseWebForm))
         {
            retVal = _uniqueRequestID++;
         }
         return retVal;
      }

      /// <summary>
      /// A small numeric session label, separate from the ASP.NET session identifier. It is stored
      /// in Session on first use, so every request of that session reports the same number.
      /// </summary>
      public int SessionID
      {
         get
         {
            if (Session["SessionID"] == null)
            {
               lock(Session)
               {
                  if (Session["SessionID"] == null)
                  {
                     Session["SessionID"] = GetUniqueSessionID();
                  }
               }
            }
            return (int)Session["SessionID"];
         }
      }

      private static int GetUniqueSessionID()
      {
         int retVal;
         lock(typeof(BaseWebForm))
         {
            retVal = _uniqueSessionID++;
         }
         return retVal;
      }

      /// <summary>
      /// Derived pages override PageLoad_Once for the first request and PageLoad_Subsequent for
      /// postbacks. Afterwards the response is marked no-cache, private and no-store, with an
      /// expiry one day in the past, so browsers and proxies should not reuse the page.
      /// </summary>
      private void BaseWebForm_Page_Load(object sender, EventArgs e) {
         if (IsPostBack) {
            PageLoad_Subsequent();
         } else {
            PageLoad_Once();
         }
         Response.Cache.SetCacheability(HttpCacheability.NoCache);
         Response.CacheControl = "private";
         Response.Cache.SetExpires(DateTime.Now - new TimeSpan(24, 0, 0));
         Response.Cache.SetNoStore();
         
      }

      public virtual void RenderForm() {
      }

      public virtual void PageLoad_Once() {
      }

      public virtual void PageLoad_Subsequent() {
      }

      /// <summary>
      /// Searches only within the form found in CreateChildControls; form is null until that method
      /// has run.
      /// </summary>
      public Control FindControlByID(string id) {
         return form.FindControl(id);
      }

      /// <summary>
      /// Appends the controls produced by the Html object to the form, in the order the collection
      /// yields them.
      /// </summary>
      public virtual void SetHtml(Html html) {
         ICollection ctlr = html.RenderToControls();
         foreach(Control ctl in ctlr) {
            form.Controls.Add(ctl);
         }
      }

      /// <summary>
      /// BackendMsgSummary reads the flag and message set here when it renders; this overload takes
      /// its text from Helper.GetLocalizedMessage.
      /// </summary>
      public void SetErrorMessage(Exception exc) {
         HasBackendError = true;
         BackendErrorMessage = Helper.GetLocalizedMessage(exc);
      }

      public void SetErrorMessage(string msg) {
         HasBackendError = true;
         BackendErrorMessage = msg;
      }
      
      public virtual void SetErrorMessage(string msg, Exception exc) {
         ErrorHandler handler = new ErrorHandler(Severity.Failed, msg, exc);
         SetErrorMessage(handler.getMessage());
      }
      
      /// <summary>
      /// Stores the message in Session instead of on the page so that it outlives a redirect;
      /// BackendMsgSummary removes it on its next render and shows it only on a non-postback
      /// request.
      /// </summary>
      public virtual void SetSessionErrorMessage(string msg, Exception exc) {
         ErrorHandler handler = new ErrorHandler(Severity.Failed, msg, exc);
         Session["errorMessage"] = handler.getMessage();   
      }
      
      /// <summary>
      /// Validators under any control whose NeedsValidation is false are switched off before
      /// base.Validate runs, so those sections do not block the page.
      /// </summary>
      public override void Validate() {
         HandleControlledValidation(Controls);
         base.Validate();
         validated = true;
      }

      /// <summary>
      /// The GUID is kept in ViewState, so it stays the same across postbacks of one form and
      /// differs between separately loaded copies of the page, which keeps their entries apart in
      /// the application-wide Cache.
      /// </summary>
      private Guid GetFormGUID() {
         Object o = ViewState["form_guid"];
         if (o == null) {
            o = Guid.NewGuid();
            ViewState["form_guid"] = o;
         }
         return((Guid) o);
      }

      public object GetFromCache(string key) {
         if (key == null) {
            return(null);
         }
         return Page.Cache.Get(GetFormGUID().ToString() + key);
      }

      /// <summary>
      /// Entries expire 30 minutes after insertion; TimeSpan.Zero means no sliding expiration, so
      /// reading an entry does not extend its life.
      /// </summary>
      public void AddToCache(string key, object obj) {
         Page.Cache.Insert(GetFormGUID().ToString() + key, obj, null,
                           DateTime.Now.AddMinutes(30), TimeSpan.Zero);
      }

      #region Private Functions
      /// <summary>
      /// Recurses through the control tree. Once a control opts out, its whole subtree goes to
      /// DisableAllReleatedValidators and is not searched further here, so a nested control cannot
      /// turn validation back on.
      /// </summary>
      private void HandleControlledValidation(ControlCollection controls) {
         if (controls == null)
            return;

         foreach (Control control in controls) {
            IControlledValidation icv = control as IControlledValidation;
            if (icv != null && icv.NeedsValidation == false) {
               // disable all validators related to controls
               DisableAllReleatedValidators(control.Controls);
            }
            else
               HandleControlledValidation(control.Controls);
         }
      }
      private void DisableAllReleatedValidators(ControlCollection controls) {
         if (controls == null)
            return;

         foreach (Control control in controls) {
            BaseValidator validator = control as BaseValidator;
            if (validator != null) 
               validator.Enabled = false;

            DisableAllReleatedValidators(control.Controls);
         }
      }
      #endregion
   }

   /// <summary>
   /// Renders an alert box that combines the session message, failed page validators and the page's
   /// backend error; it casts Page to BaseWebForm, so it works only on such pages.
   /// </summary>
   public class BackendMsgSummary : WebControl, IGlobalization {
      private bool messageAdded;
      protected Table m_table;
      public Table Table {
         get {
            return m_table;
         }
      }

      #region Localization
      public string _(string str)
      {
         return GlobalStrings.GetString(str);
      }
      #endregion
   
      public BackendMsgSummary() {
         m_table = new Table();
         messageAdded = false;
         Width = Unit.Percentage(100);
      }

      public BackendMsgSummary(Unit width) {
         m_table = new Table();
         this.Width = width;
      }

      /// <summary>
      /// Disabled or passing validators are skipped. All validators whose ErrorMessage is "*"
      /// collapse into one generic message, added at most once per control instance because
      /// messageAdded stays set.
      /// </summary>
      private void GetErrorMessages(ArrayList list, ValidatorCollection validators) {
         if (validators == null)
            return;

         string errorFields = _("MSGID_796");
         foreach (BaseValidator validator in validators) {
            if (validator.Enabled && !validator.IsValid) {
               if (validator.ErrorMessage == "*") {
                  if (!messageAdded) {
                     list.Add(errorFields);
                     messageAdded = true;
                  }
               }
               else {
                  list.Add(validator.ErrorMessage);
               }
            }
         }
      }

      protected override void Render(HtmlTextWriter output) {
         // The session message is removed as soon as it is read, so it appears at most once; on a
         // postback it is dropped without being shown.
         object o = Context.Session["errorMessage"];
         Context.Session.Remove("errorMessage");
         ArrayList msglist = new ArrayList();
         BaseWebForm bwf = (BaseWebForm) Page;
         if (!Page.IsPostBack && o != null) {
            if (o == null) {
               return;
            }
            if (o is ErrorHandler) {
               ErrorHandler handler = (ErrorHandler) o;
               bwf.SetErrorMessage(handler.getMessage());
            }
            else {
               bwf.SetErrorMessage((string) o);
            }
         }
         // Page.IsValid throws HttpException when validation has not run on this request; in that
         // case no validator messages are added.
         try {
            if (!Page.IsValid) {
               GetErrorMessages(msglist, Page.Validators);
            }
         }
         catch(System.Web.HttpException) {
            // ignore
         }

         if (bwf.HasBackendError) {
            msglist.Add(bwf.BackendErrorMessage);
         }

         // When there are no messages, nothing is rendered, not even the spacer.
         if (msglist.Count > 0) {
            Control controlBox = CreateErrorBox(msglist);
            controlBox.RenderControl(output);
            SpacerVertical bottomSpacer = new SpacerVertical();
            bottomSpacer.RenderControl(output);
         }
      }

      /// <summary>
      /// Builds one row with a 32-pixel alert icon cell and a full-width text cell that holds a
      /// localized header followed by each message on its own line. Each message is passed through
      /// _(), so message IDs are translated. It fills the shared m_table that the Table property
      /// exposes.
      /// </summary>
      protected Control CreateErrorBox(ArrayList msglist) {
         m_table.CellPadding = 0;
         m_table.CellSpacing = 0;
         m_table.CssClass = "notification-alert";
         m_table.HorizontalAlign = HorizontalAlign.Center;
         m_table.Attributes.Add("align", "center");					

         // Row For Picture and Text
         TableRow row = new TableRow();
         m_table.Rows.Add(row);

         TableCell cell = new TableCell();
         row.Cells.Add(cell);

         Panel img1 = new Panel();
         img1.Width = Unit.Pixel(32);
         img1.Height = Unit.Pixel(32);
         img1.CssClass = "icon-alert-32";
         img1.Controls.Add(HtmlUtil.nbsp());

         cell.VerticalAlign = VerticalAlign.Top;

         cell.Controls.Add(img1);
            
         cell = new TableCell();
         row.Cells.Add(cell);

         cell.CssClass = "notification-alert-inside";
         cell.Width = Unit.Percentage(100);
            
         Label te = new Label();
         te.Text = _("MSGID_1172");
         te.CssClass = "header-error";
         cell.Controls.Add(te);
         
         foreach (string msg in msglist) {
            cell.Controls.Add(HtmlUtil.Br());
            cell.Controls.Add(new LiteralControl(_(msg)));
         }
           
         return m_table;
      }
   }	
}
