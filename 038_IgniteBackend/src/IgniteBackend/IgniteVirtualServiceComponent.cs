/*
 * Backs an Ignite virtual service component for one site; its lifecycle overrides only log or do
 * nothing. GetPartnerID reads this component's settings from the ConfigManager and falls back to a
 * default, and GetInfo bundles that value with fixed link entries. GetIgniteTypeDataList loads
 * type rows from the database. GetIgniteTypeDataListAsDictionary turns those rows into hashtables
 * for callers that take plain dictionaries. The config field must be set before the type list is
 * requested.
 */
using System;
using System.Collections;
using Minonex;
using LanmeFen;
using LanmeFen.Backend;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.Ignite
{
    public class IgniteVirtualServiceComponent : VirtualServiceComponent
    {
        #region fields
        //
        // store/cache info from config
        //
        public IgniteVSCConfig config = null;
        #endregion
    
        #region hidden imports
        //
        // Retrieve the cached Database connection.
        //
        [Import( "GetDBConnection", PluginType.ConfigManager )]
        private ConfigGetDBConnection GetDBConnection = null;

        //
        // Retrieve current store for the service component
        //
        [Import( "GetServiceComponentConfig", PluginType.ConfigManager )]
        private ConfigGetServiceComponentConfig GetServiceComponentConfig = null;
        #endregion

        #region vsc methods

        public IgniteVirtualServiceComponent( VirtualServiceComponentData vscData,
                                              IVirtualService vs, SiteData site )
            : base( vscData, vs, site )
        {
        }

        /// <summary>
        /// Provision and Destroy only write an info entry to the action log; Start, Stop, Refresh
        /// and UpdateItems below do nothing.
        /// </summary>
        public override void Provision()
        {
            ActionLog.Info( "Ignite: Provision" );
        }

        public override void Destroy()
        {
            ActionLog.Info( "Ignite: Destroy" );
        }

        public override void Start()
        {
        }

        public override void Stop()
        {
        }

        public override void Refresh()
        {
        }

        protected override void UpdateItems( String[] items )
        {
        }
        #endregion     

        #region methods
        //
        // Return the PartnerID for this virtualserver in the standard Minonex Hashtable,
        // or DefaultPartnerID if it is not set.
        //
        [SvcMethod( UpdateMode.AnyService )]
        [ActionLogVerbose( "MSGID_WVH_1EA92FC8" )]
        public int GetPartnerID()
        {
            // Settings are looked up by this component's ServiceComponentID, so each virtual
            // server can carry its own PartnerID.
            EDictionary info = GetServiceComponentConfig( this.Data.ServiceComponentID );
            // A missing dictionary, a missing key or a null value all fall back to the default.
            // The cast below unboxes, so a stored value that is not a boxed int throws instead of
            // falling back.
            if ( info != null &&
                 info.ContainsKey( "PartnerID" ) &&
                 info[ "PartnerID" ] != null )
            {
                    return (int)info[ "PartnerID" ];
            }        
            return IgniteConstants.DefaultPartnerID;
        }

        //
        // Return global Igniteinfo as a hashtable
        //
        [Minonex.WVH.ServicePlugin.Export]
        public IDictionary GetInfo()
        {
            IDictionary h = new Hashtable();
            // Uses the same lookup and fallback as GetPartnerID, so this entry equals
            // DefaultPartnerID when nothing is configured.
            h["PartnerID"] = this.GetPartnerID();
            h["DefaultPartnerID"] = IgniteConstants.DefaultPartnerID;
            // The three link entries are fixed strings and do not depend on the component's
            // config.
            h["IgniteAddURL"] = "https://ignite.provider.example/add.asp";
            h["IgniteManageURL"] = "https://ignite.provider.example/manage.asp";     
            h["IgniteRegisterURL"] = "http://www.provider.example/products/ignite/index.html";                       
            return h;
        }
		
        [SvcMethod( UpdateMode.AnyService )]
        [ActionLogVerbose( "MSGID_WVH_1F101909" )]
        public IgniteTypeData[] GetIgniteTypeDataList()
        {
            DBManager db = GetDBConnection();
            DataSelect query = new DataSelect( new DBManager.TableSpec( IgniteTypeData.TABLE_NAME, null ), null, typeof( IgniteTypeData ) );
            db.ExecuteBatch( query );
            // The cast relies on the select having been built with typeof(IgniteTypeData).
            IgniteTypeData[] result = (IgniteTypeData[])query.result;
            IDictionary adds = new Hashtable();
            // A null link list is skipped and leaves its table empty. Each link is stored as both
            // key and value, so duplicate links collapse to one entry.
            if ( config.AddLinks != null ) 
            {
                foreach (string add in config.AddLinks )
                {            
                    adds[add] = add;
                }  
            }  
            IDictionary manages = new Hashtable();   
            if ( config.ManageLinks != null ) 
            {
                foreach (string manage in config.ManageLinks )
                {            
                    manages[manage] = manage;
                }  
            }           
            // Every loaded row is copied in order into a new typed array, so the caller receives
            // the same rows as the query result.
            ArrayList list = new ArrayList();
            foreach ( IgniteTypeData item in result) 
            {
                list.Add(item);
            }
            return (IgniteTypeData[]) list.ToArray(typeof(IgniteTypeData));  
        }
        
        [Minonex.WVH.ServicePlugin.Export]
        public IDictionary[] GetIgniteTypeDataListAsDictionary()
        {
            IgniteTypeData[] configTypes = this.GetIgniteTypeDataList();
            // Builds one hashtable per type row, in the same order; an empty type list gives an
            // empty array.
            IDictionary[] result = new IDictionary[configTypes.Length];
            for (int i = 0; i < configTypes.Length; i++  ) 
            {
                IDictionary row = new Hashtable();
                IgniteTypeData config = configTypes[i];
                // The keys repeat the IgniteTypeData property names, so callers read the same
                // fields by string.
                row["AspID"] = config.AspID;       
                row["Title"] = config.Title;   
                row["Caption"] = config.Caption;   
                row["Description"] = config.Description;       
                row["Category"] = config.Category; 
                row["AddURL"] = config.AddURL;
                row["ManageURL"] = config.ManageURL;               
                result[i] = row;
            }                           
            return result;
        }
        
        #endregion
    }
}
