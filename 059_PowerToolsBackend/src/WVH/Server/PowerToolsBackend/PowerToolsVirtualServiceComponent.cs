/*
 * Backs one virtual service per site. It keeps the site's power-tool type rows in line with the
 * configured list, and exposes service methods that read types, icons and XML definitions and that
 * install, edit or uninstall tool instances. Each instance change pairs a call on a remote backend
 * object with a write to the instance rows. All database reads are scoped to the virtual service's
 * OUID. Export saves instances, their folders and an instance file; Import reads that file back
 * into rows and then calls the backend once per instance.
 */
using System;
using System.Collections;
using System.IO;

using Minonex.WVH;
using Minonex.WVH.ServicePlugin;
using Minonex.WVH.ServiceBackendPlugin;
using LanmeFen.DataBase;
using LanmeFen.Backend;
using LanmeFen.WVH;

namespace Minonex.Services.PowerTools.Backend
{
	public class PowerToolsVirtualServiceComponent: VirtualServiceComponent
	{
		/// <summary>
		/// File name, under the data folder, of the serialized instance list that ExportInstance
		/// writes and ImportInstances reads.
		/// </summary>
		private const string c_pt_instance   = "ptinstance.xml";

    /// <summary>
    /// Set in the constructor. Export and Import build a SiteInfo from siteData and vsi, while
    /// Destroy builds one from siteData alone.
    /// </summary>
    private SiteData         siteData;
    private VirtualServiceInfo vsi;

    /// <summary>
    /// Does the file work for Export and Import: recursive directory copies and writing or reading
    /// the instance list.
    /// </summary>
    public SyteFen.MinonexServiceBackend m_eblib_RemoteObject;
    /// <summary>
    /// Created as a PowerToolsBackendServer in the constructor, it does the per-tool install, edit,
    /// uninstall, export and import work, keyed by the tool's XML key.
    /// </summary>
    protected PowerToolsRemotingInterface   _RemoteObject;

		/// <summary>
		/// Starts as null and is read by Provision, UpdateItems and UpdatePowerToolDatabase, so it
		/// must be assigned before any of those run.
		/// </summary>
		public PowerToolsVSCConfig     config = null;

        /// <summary>
        /// Every database method here calls this to get a DBManager. It is declared null and filled
        /// through the Import attribute.
        /// </summary>
        [Import("GetDBConnection", PluginType.Request, "ConfigManager")]
        private ConfigGetDBConnection GetDBConnection = null;

		public PowerToolsVirtualServiceComponent(VirtualServiceComponentData vscData, IVirtualService vs, SiteData site): 
			base(vscData, vs,site)
		{
			siteData = site;
			vsi = vs.Info;
			_RemoteObject  = new PowerToolsBackendServer();
			m_eblib_RemoteObject = new SyteFen.MinonexServiceBackend();
		}
		
		public override void Provision ()
		{
			LanmeFen.Backend.ActionLog.Info("PowerTools: Provision");
			// Brings the stored type rows in line with the configured list when the service is
			// provisioned.
			UpdatePowerToolDatabase(config.PowerToolList);//update the list of powertools
		}
		public override void Destroy ()
		{
			LanmeFen.Backend.ActionLog.Info("PowerTools: Destroy");
			try
			{
				// An empty list leaves nothing in to_keep, so every stored type row for this OUID
				// is queued for deletion.
				UpdatePowerToolDatabase(new int[0]);

				//Uninstall the instace for each powertools created.
				PowerToolInstanceData[] ptids = GetPowerToolInstanceDataList(null);
				SiteInfo si = new SiteInfo (siteData); 

				foreach(PowerToolInstanceData ptid in ptids)
				{
					Uninstall(ptid.InstanceID, si);
				}
			}
			catch(Exception e)
			{
				LanmeFen.Backend.ActionLog.Warn("Powertools destroy failed : " + e.Message);				
			}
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
		protected override void UpdateItems(string[] items)
		{
			// Only the PowerToolList item triggers a resync; any other item name is ignored.
			foreach(string item in items)
			{
				if( item == "PowerToolList" )
				{
					LanmeFen.Backend.ActionLog.Info("PowerTools: Updating power tool list" );
					UpdatePowerToolDatabase(config.PowerToolList);
				}					
			}
		}

		#region Export/Import
        [ExecutionTimeout(ExecutionTimeoutType.Long)]
		public override void Export(string datafolderpath)
		{
			ActionLog.Info("PowertoolsVirtualServiceComponent :: Export called");

			// This SiteInfo carries the site plus only this component's VirtualServiceInfo, and it
			// is passed to each backend export call.
			ArrayList al_vsi = new ArrayList();
			al_vsi.Add(vsi);
            SiteInfo si = new SiteInfo(siteData,(VirtualServiceInfo[])al_vsi.ToArray(typeof(VirtualServiceInfo)));
			
			try
			{
				//Export pt instances
				PowerToolInstanceData[] ptds = GetPowerToolInstanceDataList(null);
				foreach(PowerToolInstanceData ptd in ptds)
				{
					PowerToolXMLData xmldata = new PowerToolXMLData(ptd);
					_RemoteObject.Export(datafolderpath,ptd,xmldata.Key,si);

                    // InstanceData holds the serialized instance configuration. Its install_loc
                    // entry names the source folder, and url_path names the target folder under
                    // datafolderpath. For example, url_path "tools" copies into
                    // datafolderpath\tools.
                    IDictionary h = MinonexFormatter.Deserialize(ptd.InstanceData) as IDictionary;

                    string srcPath = h["install_loc"].ToString();
                    string dstPath = string.Format ("{0}\\{1}",datafolderpath,h["url_path"].ToString());
                    m_eblib_RemoteObject.RecursiveDirectoryCopy(srcPath, dstPath, null);
				}
				
				//Export instance file
				{
					// This step runs after all instance folders are copied. Because one catch
					// covers the whole block, an exception in any earlier instance skips it.
					string c_pt_instance_path = string.Format("{0}\\{1}",datafolderpath,c_pt_instance);
					ExportInstance(c_pt_instance_path, datafolderpath);
				}
			}
			catch (Exception e)
			{
				// The exception is logged and swallowed, so the caller gets no error after a
				// partial export.
				ActionLog.Warn("Unable to export powertool instances. Error: ", e.Message);
			}
		}

        [ExecutionTimeout(ExecutionTimeoutType.Long)]
		public override void Import(string datafolderpath)
		{
			ActionLog.Info("PowertoolsVirtualServiceComponent :: Import called");

			ArrayList al_vsi = new ArrayList();
			al_vsi.Add(vsi);
            SiteInfo si = new SiteInfo(siteData,(VirtualServiceInfo[])al_vsi.ToArray(typeof(VirtualServiceInfo)));
	
			try
			{
				string c_pt_instance_path = string.Format("{0}\\{1}",datafolderpath,c_pt_instance);
				// Rows are inserted first so that the second phase, which reads instances back
				// from the database, can see them.
				ImportInstances(c_pt_instance_path) ;
			}
			catch (Exception e)
			{
				ActionLog.Warn("Unable to import powertools instances. Error: ", e.Message);
			}

			//Import Powertool instance specific data
			try
			{
				// This phase has its own try, so it still runs if reading the instance file
				// failed. It walks every instance row for this OUID, not only the rows just
				// imported.
				PowerToolInstanceData[] ptds = GetPowerToolInstanceDataList(null);
				foreach(PowerToolInstanceData ptd in ptds)
				{
					PowerToolXMLData xmldata = new PowerToolXMLData(ptd);
					_RemoteObject.Import(datafolderpath,ptd,xmldata.Key,si);
				}
			}
			catch(Exception e)
			{
				ActionLog.Warn("Unable to import powertool instances. Error: ", e.Message);
			}
		}

		/// <summary>
		/// Each instance with non-null InstanceData becomes a hashtable, and the resulting list is
		/// serialized to the path parameter. Instances without data are left out of the file.
		/// </summary>
		private void ExportInstance(string c_pt_instance, string datafolderpath)
		{
			ArrayList al = new ArrayList();
			PowerToolInstanceData[] ptids = GetPowerToolInstanceDataList(null);

			foreach(PowerToolInstanceData ptid in ptids)
			{
				if (ptid.InstanceData != null)
				{
					al.Add(ptid.ToHashtable());
				}
			}			
            m_eblib_RemoteObject.SerializeToFile(c_pt_instance, al);
		}
		/// <summary>
		/// Each hashtable becomes a new instance row whose OUID is overwritten with this site's, so
		/// exported rows attach to the importing site. Each insert runs on its own, outside any
		/// transaction.
		/// </summary>
		private void ImportInstances(string c_pt_instance)
		{
			DBManager oDBManager = GetDBConnection();

            ArrayList al = (ArrayList)m_eblib_RemoteObject.DeserializeFromFile(c_pt_instance);

			foreach(Hashtable ht in al)
			{
				PowerToolInstanceData pt_instance = new PowerToolInstanceData(ht);
				pt_instance.OUID = siteData.OUID;
				pt_instance.insert(oDBManager);
			}
		}
		#endregion		
		/// <summary>
		/// Computes a diff between the stored type rows and the wanted ids, then applies the
		/// deletes and inserts in one transaction. Example: with stored types {1,2} and
		/// config.PowerToolList {2,3} passed in, the row for 1 is deleted, 3 is inserted and 2 is
		/// left untouched.
		/// </summary>
		private void UpdatePowerToolDatabase(int[] new_powertool_list)
		{
			PowerToolData[]       old_powertool_list;
			IDictionary           to_keep;
			ArrayList             to_delete, to_insert;


			old_powertool_list = GetPowerToolsList(null);

			//Create a table of powertools-id to powerttool list
			IDictionary ht = new Hashtable();
			foreach(PowerToolData ptd in old_powertool_list)
				ht[((PowerToolTypeKey)ptd.TypeID).ID] = ptd;

			//Create a table of powertools to keep based on user defined list
			to_keep = new Hashtable();
			if(config.PowerToolList != null)
			{
				foreach(int id in new_powertool_list)
					to_keep[id] = id;
			}

			//Create a list of powertools to delete
			to_delete = new ArrayList();
			foreach(PowerToolData ptd in old_powertool_list)
			{
				int id = ((PowerToolTypeKey)ptd.TypeID).ID;
				if( !to_keep.Contains(id) )
				{
					to_delete.Add(id);
				}
			}

			//Create a list of powertools to insert
			to_insert = new ArrayList();
			if(config.PowerToolList != null)
			{
				foreach(int id in config.PowerToolList)
				{
					if( !ht.Contains(id) )
					{
						to_insert.Add(id);
					}
				}
			}

			// All deletes and inserts run inside one transaction. Any failure rolls back every one
			// of them and rethrows.
			OUKey ouid = this.virtualService.Data.OUID;
			DBManager dbm = GetDBConnection();
			dbm.beginTransaction();
			try
			{
				foreach(int id in to_delete)
				{
					PowerToolData ptd = (PowerToolData)ht[id];
					DeleteQ_PowerToolData(dbm, ouid, ptd.PTID);
				}
				foreach(int id in to_insert)
				{
					InsertQ_PowerToolData(dbm, ouid, id);
				}

				dbm.commitTransaction();
			}
			catch
			{
				dbm.rollbackTransaction();
				throw;
			}
		}

		/// <summary>
		/// Builds a type row for the OUID and type id and hands it to insertQ on the caller's
		/// DBManager, inside the caller's transaction.
		/// </summary>
		private void InsertQ_PowerToolData(DBManager dbm, OUKey ouid, int typeid)
		{
			PowerToolData ptd    = new PowerToolData();
			ptd.OUID             = ouid;
			ptd.TypeID           = new PowerToolTypeKey(typeid);	
			ptd.insertQ(dbm);
		}

		/// <summary>
		/// The DELETE matches both this OUID and the row's PTID key, so a row belonging to another
		/// OUID cannot match.
		/// </summary>
		private void DeleteQ_PowerToolData(DBManager dbm, OUKey ouid, PowerToolKey2 ptkey)
		{
			DBManager.SearchString where = new DBManager.SearchString(ouid.WhereClause);
			where.AddWhere(ptkey.WhereClause);

			dbm.QueueRequests(new DBManager.SQLStatement[] {
				new DBManager.Delete(PowerToolData.TABLE_NAME, where)});
		}

		#region Remote Calls

        [ActionLogVerbose("MSGID_WVH_28409E5E")]
        [SvcMethod(UpdateMode.Create)]
		public PowerToolData[] GetPowerToolsList(SearchObject search)
		{
			DBManager oDBManager = GetDBConnection();
			// A null search becomes an empty one. The OUID comparison is always added, so results
			// stay within this virtual service, and a SearchObject passed in by the caller is
			// changed by that addition.
			if(search == null)
			{
				search = new SearchObject();
			}
			search.AddComparison("OUID", virtualService.Data.OUID.ID);
			
			DataSelect ds = new DataSelect(
				new DBManager.TableSpec(PowerToolData.VIEW_NAME, null), 
				search, typeof(PowerToolData));

			oDBManager.ExecuteBatch(new DBManager.SQLStatement[] { ds });

			return (PowerToolData[])ds.result;
		}

        [ActionLogVerbose("MSGID_WVH_37CE7D00")]
        [SvcMethod(UpdateMode.Create)]
		public EDictionary[] GetPowerToolsListAsDictionary(SearchObject search)
		{
			// Projects each type row into a dictionary of seven display fields. When there are no
			// rows, the result is an empty array.
			PowerToolData[] ptds = GetPowerToolsList(search);

			ArrayList al = new ArrayList();
			foreach(PowerToolData ptd in ptds)
			{
				EDictionary h = new EDictionary();
				h["Version"]	    		= ptd.Version;
				h["DisplayName"]	 	= ptd.DisplayName;
				h["Description"]	 	= ptd.Description;
				h["IconMimeType"]   	= ptd.IconMimeType;
				h["URL"] 		      = ptd.URL;
				h["Status"]				= ptd.Status;
				h["InstanceCount"]		= ptd.InstanceCount;
				al.Add(h);
			}
			return (EDictionary[])al.ToArray(typeof(EDictionary));
		}

        [SvcMethod(UpdateMode.Create)]
        [ActionLogVerbose("MSGID_WVH_29615420")]
		public PowerToolInstanceData[] GetPowerToolInstanceDataList(SearchObject search)
		{
			DBManager dbm = GetDBConnection();
			// Uses the same OUID scoping as GetPowerToolsList, applied to the instance view.
			if(search == null)
			{
				search = new SearchObject();
			}
			search.AddComparison("OUID", virtualService.Data.OUID.ID);
			DataSelect ds = new DataSelect(
				new DBManager.TableSpec(PowerToolInstanceData.VIEW_NAME, null), 
				search, typeof(PowerToolInstanceData));
			dbm.ExecuteBatch(new DBManager.SQLStatement[] { ds });
			return (PowerToolInstanceData[])ds.result;
		}
        
        [ActionLogVerbose("MSGID_WVH_24005E4")]
        [SvcMethod(UpdateMode.Create)]
		public PowerToolInstanceData GetPowerToolInstanceData(PowerToolInstanceKey key)
		{
			return GetPowerToolInstanceData(key, false);
		}

		/// <summary>
		/// The WHERE clause ANDs this OUID with the key. With forUpdate, the view is read with the
		/// SQL Server UPDLOCK hint, so inside a transaction the row stays locked against other
		/// updaters until commit or rollback.
		/// </summary>
		protected PowerToolInstanceData GetPowerToolInstanceData(PowerToolInstanceKey key, bool forUpdate)
		{
			DBManager dbm = GetDBConnection();

			OUKey ouid = this.virtualService.Data.OUID;
			DBManager.SearchString where = new DBManager.SearchString(ouid.WhereClause);
			where.AddWhere(key.WhereClause);

			DBManager.TableSpec tableSpec = new DBManager.TableSpec(PowerToolInstanceData.VIEW_NAME, forUpdate ? "(UPDLOCK)" : null);

			PowerToolInstanceData data = new PowerToolInstanceData();
			dbm.ExecuteBatch(new DBManager.SQLStatement[] { new SingleDataSelect(tableSpec, where, data)});
			return data;
		}
        
        [SvcMethod(UpdateMode.Create)]
        [ActionLogVerbose("MSGID_WVH_37C52CD1")]
		public PowerToolImage GetPowerToolImage(PowerToolTypeKey key)
		{
			DBManager dbm = GetDBConnection();

			DBManager.SearchString where = new DBManager.SearchString(key.WhereClause);
			string tableName = PowerToolTypeData.TABLE_NAME;

			PowerToolImage image = new PowerToolImage();
			// The MIME type is fixed to image/gif whatever the Icon bytes hold. When the icon is
			// missing, the method returns null rather than an empty image.
			image.MimeType = "image/gif";
			image.Data = dbm.getLargeObject(tableName, where, "Icon");
			return (image.Data == null) ? null : image;
		}

		[SvcMethod(UpdateMode.Create)]
		[ActionLogVerbose("MSGID_WVH_249E3A35")]
		public PowerToolXMLData GetPowerToolXMLData(PowerToolTypeKey key)
		{
			DBManager dbm = GetDBConnection();
			DBManager.SearchString where = new DBManager.SearchString(key.WhereClause);
			string tableName = PowerToolTypeData.TABLE_NAME;
			// Reads the Data column as a string. If the value is not a string, the method returns
			// null instead of a parsed object.
			string str = dbm.singleSelect(tableName, "Data", where) as string;
			return (str == null)
				? null
				: new PowerToolXMLData(new StringReader(str));
		}

		[SvcMethod(UpdateMode.Create)]
        [ActionLogVerbose("MSGID_WVH_1D1663BF")]
		public PowerToolTypeData GetPowerToolTypeData(PowerToolTypeKey typeid)
		{
			DBManager oDBManager = GetDBConnection();
			DBManager.SearchString where = new DBManager.SearchString(typeid.WhereClause);
			DBManager.TableSpec tableSpec = new DBManager.TableSpec(PowerToolTypeData.TABLE_NAME,null); 
			PowerToolTypeData ptd        =  new PowerToolTypeData();
			oDBManager.ExecuteBatch(new DBManager.SQLStatement[] { new SingleDataSelect(tableSpec,where, ptd)});
			return ptd;
		}

    [SvcMethod(UpdateMode.Create)]
    [ActionLog("MSGID_WVH_2137E80B")]
		public void Install(PowerToolTypeKey typeid, SiteInfo siteinfo, IDictionary instance_conf)
		{
			// The backend install runs first; the instance row is inserted only if it returns. The
			// row stores the whole serialized instance_conf and its inst_description entry, and
			// takes its OUID and name from siteinfo rather than from this virtual service.
			DBManager dbm = GetDBConnection();

			PowerToolXMLData ptxmld = GetPowerToolXMLData(typeid);
			_RemoteObject.Install(ptxmld.Key, siteinfo, instance_conf);
			string str = MinonexFormatter.Serialize(instance_conf);
		
			PowerToolInstanceData ptid				= new PowerToolInstanceData();
			ptid.OUID								= siteinfo.Site.OUID;
			ptid.OUName								= siteinfo.Site.Name;
			ptid.TypeID								= typeid; 
            ptid.InstanceDescription                = instance_conf["inst_description"] as string;
			ptid.InstanceData						= str;
			ptid.insert(dbm);
		}

    [SvcMethod(UpdateMode.Create)]
    [ActionLog("MSGID_WVH_1F0297F7")]
		public void Edit(
			PowerToolInstanceKey  ptikey,
			SiteInfo              siteinfo,
			IDictionary           instance_conf
			)
		{
			// Merges instance_conf over the stored configuration: its keys replace or add entries
			// and the other entries stay. Example: stored {a:1,b:2} merged with {b:3} gives
			// {a:1,b:3}, which goes to the backend and is then saved.
			DBManager dbm = GetDBConnection();
			dbm.beginTransaction();
			try
			{
				// This locked read keeps a concurrent Edit from overwriting the row between this
				// read and the set below.
				PowerToolInstanceData ptid = GetPowerToolInstanceData(ptikey, true);
        IDictionary h;
        // A row with no stored data starts from an empty table.
        h = ptid.InstanceData == null
          ? new Hashtable()
				  : MinonexFormatter.Deserialize(ptid.InstanceData) as IDictionary;
        IDictionaryEnumerator he = instance_conf.GetEnumerator();
        while (he.MoveNext())
          h[he.Key] = he.Value;

				PowerToolXMLData ptixmld = new PowerToolXMLData(ptid);
				_RemoteObject.Edit(ptixmld.Key, siteinfo, h);

				string str = MinonexFormatter.Serialize(h);
				ptid.InstanceData 				= str;
				ptid.set(dbm);
				dbm.commitTransaction();
			}
			catch
			{
				dbm.rollbackTransaction();
				throw;
			}
		}

		
		[SvcMethod(UpdateMode.Create)]
        [ActionLog("MSGID_WVH_35446CD5")]
		public void Uninstall(
			PowerToolInstanceKey  ptikey,
			SiteInfo              siteinfo)
		{	
			DBManager dbm = GetDBConnection();
			// The row is read and its configuration deserialized before the transaction begins.
			PowerToolInstanceData ptid = GetPowerToolInstanceData(ptikey, false);
			
			PowerToolXMLData ptixmld = new PowerToolXMLData(ptid);
			IDictionary h = MinonexFormatter.Deserialize(ptid.InstanceData) as IDictionary;
			dbm.beginTransaction();
			try
			{
				//Delete from the table first, then do the uninstall.
				OUKey ouid    = this.virtualService.Data.OUID;
				DBManager.SearchString where = new DBManager.SearchString(ouid.WhereClause);
				where.AddWhere(ptikey.WhereClause);
				// The delete comes before the backend call, so if the backend throws, the rollback
				// restores the row and the instance stays listed.
				dbm.delete(PowerToolInstanceData.TABLE_NAME, where);
				_RemoteObject.Uninstall(ptixmld.Key, siteinfo, h);
				dbm.commitTransaction();
			}
			catch
			{
				dbm.rollbackTransaction();;
				throw;
			}
		}
		
		[SvcMethod(UpdateMode.Create)]
		[ActionLogVerbose("MSGID_WVH_9A566DC")]
		public IDictionary GetInstanceConfiguration(PowerToolTypeKey key, SiteInfo siteinfo)
		{
			// Resolves the type's XML key, then asks the backend for the instance configuration
			// for that key and site.
			PowerToolXMLData xmld = GetPowerToolXMLData(key);
			return _RemoteObject.GetInstanceConfiguration(xmld.Key, siteinfo);
		}
		#endregion
	}
}
