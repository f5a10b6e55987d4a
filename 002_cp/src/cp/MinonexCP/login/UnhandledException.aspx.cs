/*
 * Shows a one-time error page. Page_Load takes the message that other pages left in session under
 * "errorMessage", removes it, and renders it in a two-row table under a fixed title; when no
 * message is waiting it redirects to Logout.aspx instead. CreateChildControls then inserts a
 * stylesheet link into the page's head markup. The sheet is chosen from the CssFileType value that
 * Page_Load stored in _cssfiletype, with the default blue stylesheet used whenever the branding
 * lookup fails.
 */
using System;
using System.Web;
using LanmeFen.UI;
using Minonex.WVH;
using System.Web.UI;
namespace Minonex.CP.login
{
	public class UnhandledException : System.Web.UI.Page
	{		
		private string _cssfiletype;

		private void Page_Load(object sender, System.EventArgs e)
		{
            
			// Turning off caching stops a browser from replaying an old error page after the
			// session entry is gone.
			Response.Cache.SetCacheability(HttpCacheability.NoCache);
			
			_cssfiletype = Request["CssFileType"];			

			string message;

			object errorMessageObj = this.Context.Session["errorMessage"];
			// The entry is removed right after it is read, so the message appears only once; a
			// reload finds nothing and goes to Logout.aspx.
			this.Context.Session.Remove("errorMessage");
			
            if (errorMessageObj == null)
			{
				// Passing false ends the response without aborting the thread, so this return is
				// what stops the rest of the method.
				Response.Redirect("Logout.aspx", false);
				return;
			}
				
			// The session value is expected to be either an ErrorHandler or a plain string; any
			// other type makes the cast below throw.
			if (errorMessageObj is ErrorHandler)
			{
				ErrorHandler errorHandler = (ErrorHandler) errorMessageObj;
				message = errorHandler.getMessage();
			}
			else
			{
				message = (String) errorMessageObj;
			}

			System.Web.UI.WebControls.Table table = new System.Web.UI.WebControls.Table();
			table.CssClass = "FormTable";

			System.Web.UI.WebControls.TableRow row;
			System.Web.UI.WebControls.TableCell cell;

			row = new System.Web.UI.WebControls.TableRow();
			row.CssClass = "Title";
			table.Rows.Add(row);
            
			cell = new System.Web.UI.WebControls.TableCell();
			row.Cells.Add(cell);
			cell.CssClass = "Title";

			System.Web.UI.WebControls.Label title = new System.Web.UI.WebControls.Label();
			title.Text = "Unhandled error";
			cell.Controls.Add(title);

			System.Web.UI.WebControls.Label msg = new System.Web.UI.WebControls.Label();
			msg.Text = message;
            
			row = new System.Web.UI.WebControls.TableRow();
			table.Rows.Add(row);

			cell = new System.Web.UI.WebControls.TableCell();
			row.Cells.Add(cell);
			cell.Controls.Add(msg);

			this.Controls.Add(table);
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			// The done flag limits insertion to the first literal that contains a closing head
			// tag; the lowercase tag is tried before the uppercase one.
			bool done = false;
			//Add root logo and root stylesheet
			foreach (System.Web.UI.Control c in Controls)
			{
				if (c is System.Web.UI.LiteralControl) 
				{
					System.Web.UI.LiteralControl control = (System.Web.UI.LiteralControl) c;
					if (!done)
					{
						int pos = control.Text.IndexOf("</head>");
						if (pos == -1) 
						{
							pos = control.Text.IndexOf("</HEAD>");
						}
						if (pos != -1)
						{
							string cssFilePath;
                            
							// A missing CssFileType or the value "ISPCss" picks the default sheet
							// without asking the branding helper. _cssfiletype is set only in
							// Page_Load, so it takes effect only if that handler has already run.
							if((_cssfiletype == null) || (_cssfiletype == "ISPCss"))
							{                                
								cssFilePath = this.Context.Request.ApplicationPath + "/styles/blue/styles.css";								
							}
							else
							{
								try
								{
									Minonex.CP.Lib.BrandingHelper brandingHelper = Minonex.CP.Lib.BrandingHelper.getInstance();
		
									string[] outFileName = new string[1];
									cssFilePath = brandingHelper.GetBrandingFile(outFileName, _cssfiletype);
								}
								catch(Exception)
								{
									cssFilePath = null;
								}

								 // if css fileis null i.e. not released properly,
								 // use default ISP Css
								if(cssFilePath == null)
								{
									cssFilePath = this.Context.Request.ApplicationPath + "/styles/blue/styles.css";
								}
							}
							
							// The chosen path is attribute-encoded before it is placed in the
							// href.
							string cssHtml = "<LINK href=\"" + HttpUtility.HtmlAttributeEncode(cssFilePath) + "\" type=text/css rel=stylesheet>";
							control.Text = control.Text.Insert(pos, cssHtml);
							done = true;
						}			
					}										
				} 
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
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
		#endregion		
	}
}
