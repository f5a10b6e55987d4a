/*
 * A status bar with three slots, for error, warning and success, each made of an image and a
 * label. A host shows or hides a slot with the Enable and Disable methods, which always switch the
 * image and the label together, and sets the slot's picture and text through pass-through
 * properties that read and write the controls directly, with no state of their own. Page_Load
 * fixes the Notification label's text and calls InitL18NStrings, and it is wired to Load in
 * InitializeComponent, which OnInit calls.
 */
namespace Minonex.Services.FileManager
{
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;

	/// <summary>
	///		Summary description for GlobalStatusBarControl.
	/// </summary>
	public class GlobalStatusBarControl : System.Web.UI.UserControl
	{
		/// <summary>
		/// Slot 1 is the error slot, slot 2 the warning slot and slot 3 the success slot;
		/// Notification is separate from all three.
		/// </summary>
		protected System.Web.UI.WebControls.Image StatusImage1;
		protected System.Web.UI.WebControls.Label StatusLabel1;
		protected System.Web.UI.WebControls.Image StatusImage2;
		protected System.Web.UI.WebControls.Label StatusLabel2;
		protected System.Web.UI.WebControls.Image StatusImage3;
		protected System.Web.UI.WebControls.Label Notification;
		protected System.Web.UI.WebControls.Label StatusLabel3;

        #region StatusBarAPI
        /// <summary>
        /// Only visibility changes here; the image URL and the message must be set separately
        /// through the properties below.
        /// </summary>
        public void EnableError ()
		{
			StatusImage1.Visible = true;
			StatusLabel1.Visible = true;
		}

		public void EnableWarning ()
		{
			StatusImage2.Visible = true;
			StatusLabel2.Visible = true;
		}

		public void EnableSucces ()
		{
			StatusImage3 . Visible = true;
			StatusLabel3 . Visible = true;
		}
        
		public void DisableError ()
		{
			StatusImage1 . Visible = false;
			StatusLabel1 . Visible = false;
		}

		public void DisableWarning ()
		{
			StatusImage2 . Visible = false;
			StatusLabel2 . Visible = false;

		}

		public void DisableSucces ()
		{
			StatusImage3 . Visible = false;
			StatusLabel3 . Visible = false;
		}

		/// <summary>
		/// Reads and writes StatusImage1 directly, so the value is whatever the image control
		/// currently holds.
		/// </summary>
		public string ImageUrlError
		{
			get
			{
                return StatusImage1 . ImageUrl;				
			}
			set
			{
				StatusImage1 . ImageUrl = value;
			}
		}
        
		public string StatusMessageError
		{
			get
			{
				return StatusLabel1 . Text;
			}
			set
			{
                StatusLabel1 . Text = value;
			}
		}

		public string ImageUrlWarning
		{
			get
			{
				return StatusImage2 . ImageUrl;
			}
			set
			{
                StatusImage2 . ImageUrl = value;
			}
		}

		public string StatusMessageWarning
		{
			get
			{
				return StatusLabel2 . Text;
			}
			set
			{
				StatusLabel2 . Text = value;
			}
		}

		public string ImageUrlSucces
		{
			get
			{
				return StatusImage3 . ImageUrl;
			}
			set
			{
				StatusImage3 . ImageUrl = value;
			}
		}

		public string StatusMessageSucces
		{
			get
			{
				return StatusLabel3 . Text;
			}
			set
			{
				StatusLabel3 . Text = value;
			}
		}

		#endregion

		/// <summary>
		/// Notification gets a fixed, unlocalized literal on every load, which overwrites any text
		/// set before Load.
		/// </summary>
		private void Page_Load ( object sender , System . EventArgs e )
		{
            // Put user code to initialize the page here
            Notification . Text = "Notification";
            InitL18NStrings ( );
        }

		/// <summary>
		/// Builds the images folder under the application's virtual root, for example "/FM" becomes
		/// "/FM/Images/"; it needs HttpContext.Current to be set.
		/// </summary>
		private string GetImagePath()
		{
			return System.Web.HttpContext.Current.Request.ApplicationPath + "/Images/";
		}

		#region Web Form Designer generated code
		/// <summary>
		/// OnInit handles the Init event.
		///		Put your initialization code in this method.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit ( EventArgs e )
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent ( );
			base . OnInit ( e ) ;
		}
		
		private void InitializeComponent ( )
		{    
			this . Load += new System . EventHandler ( this . Page_Load );
		}
		#endregion

        /// <summary>
        /// The body is empty, so the call from Page_Load has no effect.
        /// </summary>
        public void InitL18NStrings ()
        {
            
        }
    }
}
