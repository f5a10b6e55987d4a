/*
 * Base page for admin screens that show one server resource. On the first request it builds the
 * child controls and runs a subclass hook, and on render it has the subclass fill an Html buffer.
 * The resource is looked up lazily, by the numeric id from the query string or session, or by name
 * when that id is zero, and then cached in fields. ServiceInfo is derived from that resource and
 * trimmed to the components and quota types the resource carries. Lookup failures become session
 * error messages, and a failed resource lookup redirects to the resource list.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Minonex.WVH;
using LanmeFen.UI;

using Minonex.CP.Lib;
using ISPVirtualServer = Minonex.WVH.ServiceFrontendPlugin.IVirtualServer;
using ISPVirtualService = Minonex.WVH.ServiceFrontendPlugin.IVirtualService;

namespace Minonex.CP.ispadmin.rm.server
{
	public abstract class SingleServerPage : ISPAdminPage
	{
		ResourceDetails _resource = null;
        ServiceInfo _serviceInfo = null;

        string _serverName = null;

		protected abstract void RenderCanvas( ref Html html );

        protected virtual void InitializePage()
        {
        }

		private void Page_Load( object sender, System.EventArgs e )
		{
			// Initialization runs only on the first request, so postbacks keep the control state
			// they posted back.
			if ( !Page.IsPostBack )
			{
				try
				{
					EnsureChildControls();
                    InitializePage();
				}
				catch ( System.Exception ex )
				{
					// Setup errors are shown as a message and the page still goes on to render.
					SetErrorMessage( _( "MSGID_543" ), ex );
				}
			}
        }

		public override void RenderForm()
		{
			try
			{
				Html html = new Html();
				// The buffer is passed by ref, so a subclass may swap in another Html instance,
				// and whatever it holds afterwards is what gets set.
				RenderCanvas( ref html );
				SetHtml( html );
			}
			catch ( System.Exception ex )
			{
				SetErrorMessage( ex );
			}
		}

		protected ResourceDetails ResourceDetails
		{
			get
			{
				if ( _resource != null )
				{
					return _resource;
				}

				try
				{
					Minonex.ResourceManager.ResourceData rdata = new Minonex.ResourceManager.ResourceData();
					// A zero id means neither the query string nor the session held one, so the
					// lookup falls back to the resource name.
					if ( ServerID == 0 )
					{
						// get the server from page uri
						rdata.name = ServerName;
					}
					else
					{
						// get the server from session data
						rdata.id = ServerID;
					}

					IProvEngineConn ipec = ConnectionManager.CurrentProvEngine();
					_resource = ipec.GetResource( rdata ,true );
				}
				catch ( System.Exception e )
				{
					SetSessionErrorMessage( _( "MSGID_207" ), e );
					// Redirect(url) ends the response, so the return below is normally not reached
					// after a failed lookup.
					Response.Redirect( "resource_list.aspx" );
				}

				return _resource;
			}

			set
			{
				_resource = value;
			}
		}

		protected Minonex.ResourceManager.ResourceData Resource
		{
			get
			{
				return ResourceDetails.Resource;
			}
		}

        protected bool IsCurrentOwner
        {
            get
            {
                // Any non-null childId makes the current user count as not the owner.
                if ( Resource.childId != null )
                {
                    return false;
                }

                return true;
            }
        }

		protected ServiceInfo ServiceInfo
		{
			get
			{
                if ( _serviceInfo != null )
                {
                    return _serviceInfo;
                }

				try
				{
                    ServiceInfo svcInfo;
					IProvEngineConn ipec = ConnectionManager.CurrentProvEngine();
                    svcInfo = ipec.GetServiceInfo( new ServiceKey( ResourceDetails.Service ) );

                    // For Resource Details we should show only those server components that are included 
                    // in that resource
                    _serviceInfo = new ServiceInfo();
                    _serviceInfo.Service = svcInfo.Service;
                    // Sized by the resource's own component count and filled in catalog order. For
                    // example, a catalog of A, B, C and a resource holding C and A gives the array
                    // [A, C].
                    _serviceInfo.ServiceComponents = new ServiceComponentData[ ResourceDetails.ServiceComponents.Length ];
                    int i = 0;

                    foreach( ServiceComponentData scd in svcInfo.ServiceComponents )
                    {
                        foreach ( ServiceComponentInstanceData scid in ResourceDetails.ServiceComponents )
                        {
                            if ( scd.ServiceComponentID.ID == scid.ServiceComponentID.ID )
                            {
                                _serviceInfo.ServiceComponents[i++] = scd;
                                // Stops the inner scan once a catalog component is matched, so it
                                // is added at most once.
                                break;
                            }
                        }
                    }

                    i = 0;
                    Minonex.ResourceManager.QuotaTypeData[] qtdatas = new Minonex.ResourceManager.QuotaTypeData[ ResourceDetails.ServiceQuotas.Length ];
                    foreach( Minonex.ResourceManager.QuotaData qd in ResourceDetails.ServiceQuotas )
                    {
                        qtdatas[ i++ ] = qd.quotaTypeData;
                    }
                    // Exactly one quota group is built, from the resource's quota group and the
                    // quota types of its quotas.
                    _serviceInfo.QuotaGroups = new Minonex.ResourceManager.QuotaGroupDetails[1];
                    _serviceInfo.QuotaGroups[0] = new Minonex.ResourceManager.QuotaGroupDetails( Resource.quotaGroupData, qtdatas );
                }
				catch ( System.Exception e )
				{
					// The error goes to the session, and whatever _serviceInfo holds at that point
					// is returned.
					SetSessionErrorMessage( _( "MSGID_811" ), e );
				}
                return _serviceInfo;
			}
		}

		protected int ServerID
		{
			get
			{
                int id;

                // Not cached, so each read checks the query string first. A query value also
                // updates the session for later requests. A non-numeric value makes
                // Convert.ToInt32 throw. If the session holds nothing, the value is null and
                // converts to 0.
                string serverIDStr =  Request.QueryString[ "ResourceID" ];

                if ( serverIDStr != null )
	            {
                    id = Convert.ToInt32( serverIDStr );
                    Globals.LoginLevelData[ "selectedResourceID" ] = id;
                }
                else //the client doesn't send the id in the request. Hence look for id in session
                { 
                    id = Convert.ToInt32( Globals.LoginLevelData[ "selectedResourceID" ] );
                }

                return id;
			}
		}
		
		protected string ServerName
		{
			get
			{
                if ( _serverName != null )
                {
                    return _serverName;
                }

                // get from the request
                _serverName = Request.QueryString[ "ResourceName" ];

                if ( _serverName != null )
                {
                    Globals.LoginLevelData[ "selectedResourceName" ] = _serverName;
                    return _serverName;
                }

                // get from session
                _serverName = Globals.LoginLevelData[ "selectedResourceName" ] as string;

                // When the id is zero the name is returned even if it is null. Loading the
                // resource then would ask for the name again and recurse.
                if ( _serverName != null || ServerID == 0 )
                {
                    return _serverName;
                }

                // Reached only with a nonzero id, so ResourceDetails looks the resource up by id
                // and does not call back into this property.
                Minonex.ResourceManager.ResourceData rdata = Resource;
                _serverName = rdata.name;
                return _serverName;
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so that Page_Load is attached before the base Init
			// logic runs.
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
