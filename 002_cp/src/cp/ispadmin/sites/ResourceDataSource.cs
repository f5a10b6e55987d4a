/*
 * Supplies a grid with the resources in a virtual service's pool. The constructor lists the pool's
 * resources through the provisioning engine connection. GetData then turns each resource into one
 * row of a DataTable and returns that table's default view.
 */
namespace Minonex.CP.ispadmin.sites
{
	using System.Data;
	using Minonex.CP.Lib;
	using Minonex.CP.ispadmin.rm;
	using Minonex.WVH;

	using LanmeFen;
	

	public class ResourceDataSource : LanmeFen.DBDataSource
	{
		private ResourceDetails[] m_ResourceDetails;

		public ResourceDataSource() 
		{
			// With an empty array, GetData returns a table that has columns but no rows.
			m_ResourceDetails = new ResourceDetails[0];
		}
		
		//  We create a fake pool here just so we avoid duplicating fliplist's code

		public ResourceDataSource(VirtualServiceInfo vsi) 
		{

			try 
			{
				// Only the id is set, and it is what selects the pool to list.
				Minonex.ResourceManager.PoolData pool = new Minonex.ResourceManager.PoolData();
				pool.id = vsi.VirtualService.PoolID;

				Minonex.WVH.IProvEngineConn pec = Minonex.CP.ConnectionManager.CurrentProvEngine();

				m_ResourceDetails = pec.ListResourcesInPool(null, pool, false, false, false).items;
			}
			catch(System.Exception ex) 
			{
				SetErrorMessage( _("MSGID_784"), ex );
				// After the error is reported, the list falls back to empty, so the source still
				// binds.
				m_ResourceDetails = new ResourceDetails[0];
			}
		}

		protected override DataView GetData(LanmeFen.DataBase.SearchObject search)
		{
			// The search argument is not used, so every listed resource becomes a row.
			DataTable MyDataTable = new DataTable("Fliplist Data Table");
			
			MyDataTable.Columns.Add(new DataColumn("uid", typeof(int)));
			MyDataTable.Columns.Add(new DataColumn("ResourceName", typeof(string)));
			MyDataTable.Columns.Add(new DataColumn("ServiceName", typeof(string)));
			MyDataTable.Columns.Add(new DataColumn("ResourceDetails", typeof(string)));
			
			MyDataTable.Columns.Add(new DataColumn("ResourceID", typeof(string)));

			for (int i = 0; i < m_ResourceDetails.Length; i++)
			{
				Minonex.ResourceManager.ResourceData resource = m_ResourceDetails[i].Resource;

				Minonex.CP.ispadmin.rm.ResourceDataAccessor holder = new Minonex.CP.ispadmin.rm.ResourceDataAccessor(resource);

				DataRow row = MyDataTable.NewRow(); 

				// uid is the array position (0, 1, 2, …), not a stored id.
				row["uid"] = i;
				
				row["ServiceName"] = holder.ServiceName;
				row["ResourceName"] = holder.ResourceName;
				row["ResourceDetails"] = holder.Description;
				

				// Converted to text because the column is typed as string.
				row["ResourceID"] = holder.ResourceID.ToString();
				
				MyDataTable.Rows.Add(row);
			}

			return MyDataTable.DefaultView;
		}
	}
}
