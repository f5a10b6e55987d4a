/*
 * Wraps a DataView behind a lazily loaded cache that filters, sorts and pages rows for list
 * controls. DataSource loads the view on first read through UpdateData, which calls GetData and,
 * by default, GetPage(0); a subclass must override one of these because GetPage here throws.
 * Filtering and sorting are applied in memory through RowFilter and Sort. DBDataSource instead
 * records filter, order and range in a SearchObject and, when the changed flag is set, drops the
 * cached view so the next read reloads it through GetData(search).
 */
using System;
using System.Data;
using System.Collections;
using System.Web.UI.WebControls;

using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.I18N;

namespace LanmeFen
{
	public abstract class DataSource : IGlobalization
	{
		protected int m_PageSize = 1000;

		DataView m_DataView;
		protected object[] m_DataSource;

		public DataView DataView
		{
			// Reading loads the view if none is cached; assigning null forces a reload on the next
			// read.
			get { UpdateData(); return m_DataView; }
			set { m_DataView = value; }
		}

		public string _(string str)
		{ return GlobalStrings.GetString(str); }

		public virtual void SetActualDataSource()
		{
		}

		public virtual int ItemCount
		{
			get 
			{
				UpdateData();
				if (m_DataView!=null)
					return m_DataView.Count;
				// -1 means no view could be loaded.
				return -1;
			}
		}

		public virtual bool CustomPaging
		{
			get { return false; }
		}

		public virtual string GetSingleItemViewURL()
		{
			return null;
		}

		/// <summary>
		/// A null condition becomes an empty array, which makes the array overload set an empty
		/// RowFilter and so clears any filter.
		/// </summary>
		public virtual void SetFilter(Comparison where, bool changed)
		{
			Comparison[] compArray;
			if(where == null)
			{
				compArray = new Comparison[0];
			}
			else
			{
				compArray = new Comparison[] { where };
			}
			
			SetFilter(compArray, changed);
		}

		public virtual void SetFilter(Comparison[] where, bool changed)	// convert where[] to a string filter
		{
			String[] comp;
			comp = new string[where.Length];
			for(int i=0; i<where.Length; i++)
			{
				Comparison current;
				current = where[i];
				String oper;
				switch (current.Comp)
				{
					case CompareType.Equal:        oper = "=";    break;
					case CompareType.Greater:      oper = ">";    break;
					case CompareType.GreaterEqual: oper = ">=";   break;
					case CompareType.Less:         oper = "<";    break;
					case CompareType.LessEqual:    oper = "<=";   break;
					case CompareType.Match:        oper = "like"; break;
					case CompareType.NotEqual:     oper = "<>";   break;
					default:
						throw new Minonex.WVH.InternalErrorException("Unknown CompareType " + current.Comp);
				}
				string fieldvalue;
				// The column type is looked up through DataView, which loads the data first. Int32
				// and Boolean values go in unquoted; every other type is quoted with single quotes
				// doubled, e.g. O'Brien becomes 'O''Brien'.
				switch (DataView.Table.Columns[current.Fieldname].DataType.Name)
				{
					case "Int32": case "Boolean":
						fieldvalue = current.Fieldvalue;
						break;
					default:
						fieldvalue = String.Format("'{0}'", current.Fieldvalue == null ? null : current.Fieldvalue.Replace("'", "''"));
						break;
				}
				// For example, Name with Match and "A%" gives (Name like 'A%'); several conditions
				// are joined with AND.
				comp[i] = String.Format("({0} {1} {2})", current.Fieldname, oper, fieldvalue );
			}
			DataView.RowFilter = String.Join(" AND ", comp);
		}

		/// <summary>
		/// A null sortBy clears the sort; ("Date", false) gives "Date DESC". The changed flag is
		/// not used here.
		/// </summary>
		public virtual void SetSortBy(string sortBy, bool ascending, bool changed)
		{
			String sort=null;
			if (sortBy!=null)
			{
				sort = sortBy;
				if(!ascending) sort += " DESC";
			}
			DataView.Sort = sort;
		}


		public virtual void SetItemRange(int start, int count, bool changed)
		{
		}

		public virtual DataView GetPage(int page)
		{
			throw new Exception("DataSource.GetPage() shouldn't get called");
		}

		protected virtual DataView GetData()
		{
			return GetPage(0);
		}

		public virtual void UpdateData()
		{
			if (m_DataView == null)
			{
				m_DataView = GetData();
			}
		}


		protected void SetErrorMessage(String msg, Exception exc)
		{
			ErrorHandler eh = new ErrorHandler(Severity.Failed, msg, exc);
			System.Web.HttpContext.Current.Session["errorMessage"]= eh.getMessage();
		}
	}

	public abstract class DBDataSource : DataSource
	{
		protected SearchObject search = new SearchObject();
		/// <summary>
		/// Stays -1 unless a subclass sets it.
		/// </summary>
		protected int itemCount = -1;

		protected abstract DataView GetData(SearchObject search);

		public override int ItemCount
		{
			get 
			{
				return itemCount;
			}
		}

		public override void SetSortBy(string sortBy,bool ascending, bool changed)
		{
			search.OrderBy = new ArrayList();
			if(sortBy!=null)  search.OrderBy.Add(new SearchOrder(sortBy,ascending) );

			// The view is dropped only when changed is true; otherwise the new order waits for the
			// next reload.
			if(changed) DataView=null;
		}

		public override void SetFilter(Comparison[] where, bool changed)
		{
			// The comparisons are stored in the SearchObject for GetData(search) rather than
			// turned into a RowFilter.
			search.Search = new ArrayList(where);

			if(changed) DataView=null;
		}

		public override void SetItemRange(int start, int count, bool changed)
		{
			search.Offset = start;
			search.Limit = count;

			if(changed) DataView=null;
		}
		protected override DataView GetData()
		{
			return GetData(search);
		}

		/// <summary>
		/// True tells callers that paging is done by the data source through SetItemRange.
		/// </summary>
		public override bool CustomPaging
		{
			get { return true; }
		}
	}
}
