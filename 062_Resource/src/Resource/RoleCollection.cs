/*
 * Holds Role objects, reading them from Role_View while edits target the Role table. It adds a
 * bulk delete that removes each role one at a time.
 */
using System;
using System.Collections;

using LanmeFen.DataBase;
using Minonex.WVH;                // CannotRemoveFromCollectionException

namespace Minonex.ResourceManager
{
	public class RoleCollection : DBObjectCollection
	{
		public Role[] Roles
		{
			get	{
				if (IsInit)
					return (Role[])eleArray.ToArray(typeof(Role));

				return null;
			}
		}

		public RoleData[] RoleDatas {
			get {
				if (IsInit) {
					int n = eleArray.Count;
					RoleData[] rds = new RoleData[n];
					
					int i = 0;
					foreach (Role role in eleArray)
						rds[i++] = role.Data;

					return rds;
				}

				return null;
			}
		}
		
		public RoleCollection()
		{
			selectTableName = "Role_View";
			editTableName = "Role";
			// Because throwOnError is true, a failure to resolve the Role type raises an exception
			// at construction rather than leaving containedType null.
			containedType = Type.GetType("Minonex.ResourceManager.Role", true);
		}

		public RoleCollection(params Role[] roles) : this()
		{
			eleArray = new ArrayList();

			foreach (Role r in roles)
				eleArray.Add(r);
		}
		
		public RoleCollection(params int[] roleIds) : this()
		{
			eleArray = new ArrayList();

			// Each id is wrapped in new Role(id), and no row is read at this point.
			foreach (int id in roleIds)
				eleArray.Add(new Role(id));
		}

		public RoleCollection(SearchObject so) : this()
		{
			search = so;
		}

        public override void DeleteFromDB(DBManager dbconn)
        {
            // With no elements and no search there is nothing to resolve, so the delete is
            // refused.
            if (! IsInit && search == null)
				throw new CannotRemoveFromCollectionException();

            // elements must be init, even if search isn't null
            if (! IsInit)
                GetFromDB(dbconn);

            foreach (Role role in eleArray)
                role.DeleteFromDB(dbconn);

			eleArray = null;
        }
	}
}
