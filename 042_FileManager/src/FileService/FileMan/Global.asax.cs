/*
 * Application class that sets up shared localization and chooses the culture for each request. At
 * start it creates a file-based resource manager and stores it, together with the exact
 * application path, in Application state under ResConsts keys, and at shutdown it releases that
 * manager's resources. Before each handler runs, a "culture" query-string value, if present, is
 * stored in Session and applied to the current thread.
 */
namespace FMWeb
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System . Globalization ;
	using System.Resources ;
	using System . Threading ;
	using LanmeFen . UI . I18N ;

	/// <summary>
	/// Summary description for Global.
	/// </summary>
	public class Global : System . Web . HttpApplication
	{
		public Global ( )
		{
			InitializeComponent ( ) ;
		}

		protected void Application_Start ( Object sender , EventArgs e )
		{
			// Reads compiled .resources files with the base name "unify" from the resources folder
			// under the exact application path; passing null uses the default ResourceSet type.
			ResourceManager rm = ResourceManager . CreateFileBasedResourceManager ( "unify" ,
				Minonex . CP . Lib . Globals . ExactApplicationPath + "\\resources" ,
				null ) ;
			// Stored in Application state so that every request and session shares one manager,
			// and Application_End can find it again.
			this . Application [ ResConsts . ResourceManager ] = rm ;
			this . Application [ ResConsts . ExactAppPath ] = Minonex . CP . Lib . Globals . ExactApplicationPath ;
		}

        protected void Session_Start(Object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_Error(Object sender, EventArgs e)
        {
        }

        protected void Session_End(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Assumes Application_Start stored the manager under this key; releasing it closes the
        /// resource sets it opened.
        /// </summary>
        protected void Application_End(Object sender, EventArgs e)
        {
            ( ( ResourceManager ) Application [ ResConsts . ResourceManager ] )
                .ReleaseAllResources ( ) ;
        }

        /// <summary>
        /// This event fires after session state is acquired, so Session can be written here.
        /// </summary>
        protected void Application_PreRequestHandlerExecute ( object sender , EventArgs e )
        {
            if ( Context == null )
            {
                return ;
            }
            // Only requests carrying the parameter change anything; other requests keep whatever
            // culture the thread already has.
            if ( Request . QueryString [ "culture" ] != null )
            {
                // Passing false for useUserOverride makes the server's user settings not apply; an
                // unknown culture name makes this constructor throw.
                CultureInfo cultureInfo = new CultureInfo( Request . QueryString [ "culture" ] , false ) ;
                Context . Session [ ResConsts . Culture ] = cultureInfo ;
                // A neutral culture such as "fr" sets only the UI culture used for resource
                // lookup, while a specific one such as "fr-FR" also sets the formatting culture.
                if ( cultureInfo . IsNeutralCulture != true )
                    Thread . CurrentThread . CurrentCulture = cultureInfo ;
                Thread . CurrentThread . CurrentUICulture = cultureInfo ;
            }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
        }
		#endregion
	}
}
