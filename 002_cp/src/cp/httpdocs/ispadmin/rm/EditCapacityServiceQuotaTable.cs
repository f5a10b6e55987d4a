/*
 * Builds an editable version of the capacity quota table. InitializeQuotaColumns adds an
 * EditTotalQuotaColumn that shares m_QuotaControls, and it registers one input control per quota
 * under "X" plus the quota id. getQuota walks the same service and component quotas the base class
 * yields. It reads each control back through GetQuotaValue and writes the result into the
 * QuotaData. OnInit calls EnsureChildControls after base initialization, so the child controls are
 * built during Init.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.ResourceManager;

namespace Minonex.CP.ispadmin.rm
{
	/// <summary>
	/// EditCapacityServiceQuotaTable can be used to edit a capacity
	/// </summary>
	public class EditCapacityServiceQuotaTable: CapacityServiceQuotaTable
	{

		/// <summary>
		/// Maps control IDs of the form "X" + quota id to their input controls. The column classes
		/// fill it and GetQuotaValue reads it.
		/// </summary>
		protected IDictionary m_QuotaControls;

		public EditCapacityServiceQuotaTable(CapacityDetails capacity): base(capacity)
		{
			m_QuotaControls		= new Hashtable();
		}		

		protected override void InitializeQuotaColumns()
		{
			QuotaColumns.Add(new DescriptionQuotaColumn( ));
			QuotaColumns.Add(new EditTotalQuotaColumn( _("MSGID_279") , m_QuotaControls));
			QuotaColumns.Add(new TotalQuotaColumn(_("MSGID_227")));
			QuotaColumns.Add(new UsageQuotaColumn());		
		}

		/// <summary>
		/// Returns 0 when no control is registered under the key or the control is neither type
		/// checked below. It also returns 0 when the text is null or fails double.Parse, which
		/// includes an empty string. Otherwise the parsed number comes back, e.g. "25" gives 25 and
		/// "-1" gives -1.
		/// </summary>
		protected double GetQuotaValue(string qgqtid)
		{
			string val = null;

			if (m_QuotaControls["X" + qgqtid] is FiniteInfiniteBox)
			{
				FiniteInfiniteBox box = m_QuotaControls["X" + qgqtid] as  FiniteInfiniteBox;
				val = box.Text;
			}

			else if (m_QuotaControls["X" + qgqtid] is System.Web.UI.WebControls.TextBox)
			{
				System.Web.UI.WebControls.TextBox textBox = m_QuotaControls["X" + qgqtid] as System.Web.UI.WebControls.TextBox;
				val = textBox.Text;
			}

			else
			{
				return 0;
			}

			if (val != null)
			{				
				try
				{
					return double.Parse(val);	
				}
				catch(FormatException)
				{

				}
			}
			
			return 0;
		}
		
		public QuotaData[] getQuota()
		{
			ArrayList list =  new ArrayList();
			// The QuotaData objects from GetServiceQuotaDatas are changed in place and then
			// collected into the result.
			QuotaData[] servQuotas  = GetServiceQuotaDatas();
			if (servQuotas != null)
			{
				foreach (QuotaData data in servQuotas)
				{
					string qgqtId = data.id.ToString();
					double limit = GetQuotaValue(qgqtId);
					// -1 marks an infinite quota: it is stored as non-finite with limit 0. Every
					// other value is a finite limit, including the 0 returned for a blank or
					// unparsable box.
					if (limit == -1)
					{
						data.isFinite = false;
						data.limit    = 0;
					}
					else
					{
						data.isFinite = true;
						data.limit	  = limit;                    
					}	
					list.Add(data);
				}
			}

			// Component quotas are appended after the service quotas, with the same -1 rule.
			object[] serviceComponents = GetServiceComponentObjects();
			if (serviceComponents != null)
			{
				foreach (object sc in serviceComponents)
				{
					QuotaData[] dataList = GetServiceComponentQuotaDatas(sc);
					if (dataList != null)
					{
						foreach(QuotaData d in dataList)
						{
							String idStr = d.id.ToString();
							double limit = GetQuotaValue(idStr);
							if (limit == -1)
							{
								d.isFinite = false;
								d.limit = 0;
							}
							else
							{
								d.isFinite = true;
								d.limit = limit;
							}
							list.Add(d);
						}
					}
				}
			}
			
			return (QuotaData[])list.ToArray(typeof(QuotaData));			
		}

		protected override void OnInit(EventArgs e)
		{	
			base.OnInit(e);
			EnsureChildControls();
		}

	}
}
