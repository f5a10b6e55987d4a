/*
 * Renders an editable total-limit table for a service and its components, and moves limits between
 * the input boxes and a flat dictionary keyed by "GROUP;TYPE" strings. The edit column shares
 * m_QuotaControls with this class. RenderQuotaTitle records one hidden, pre-checked checkbox per
 * component. Reading Data gathers service limits plus those of checked components and, as a side
 * effect, fills AsServiceQuotas and AsServiceComponentQuotas. Writing Data checks the owning
 * components first and then fills the boxes.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex;
using Minonex.CP.Lib;
using LanmeFen.UI.FormTable;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.rm
{
	public class EditResellerServiceQuotaTable : ServiceInfo_QuotaTable
	{
		protected IDictionary m_QuotaControls = new Hashtable();
		protected IDictionary m_ComponentsCheckboxes = new Hashtable();

		public EditResellerServiceQuotaTable(ServiceInfo sinfo) : base(sinfo)
		{
		}

		protected override void InitializeQuotaColumns()
		{
			QuotaColumns.Add(new DescriptionQuotaColumn());
			QuotaColumns.Add(new EditServiceTotalQuotaColumn(_("MSGID_337"), m_QuotaControls)); //Total Limit
		}

		/// <summary>
		/// Child controls are built before the base load step, so the boxes and checkboxes exist
		/// for Load handlers that read or set Data.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			EnsureChildControls();
			base.OnLoad(e);
		}

		private IDictionary _asServiceQuotas = null;
		/// <summary>
		/// Null until the Data getter has run; after that it maps each service quota key to its
		/// limit.
		/// </summary>
		public IDictionary AsServiceQuotas
		{
			get
			{
				return _asServiceQuotas;
			}
		}
		private IDictionary _asServiceComponentQuotas = null;
		/// <summary>
		/// Null until the Data getter has run; after that it maps each checked component id to a
		/// dictionary of that component's quota keys and limits.
		/// </summary>
		public IDictionary AsServiceComponentQuotas
		{
			get
			{
				return _asServiceComponentQuotas;
			}
		}
		/// <summary>
		/// Checks every recorded component checkbox so the next Data read includes all component
		/// quotas. Components without a checkbox are skipped.
		/// </summary>
		public void SelectAllComponents()
		{
			EnsureChildControls();
			foreach(ServiceComponentData scomp in GetServiceComponentObjects())
			{
				int scomp_id = scomp.ServiceComponentID.ID;

				CheckBox cb = m_ComponentsCheckboxes[scomp_id] as CheckBox;
					if (cb != null)
					{
						cb.Checked = true;
					}
				
			}
		}
		public IDictionary Data
		{
			get
			{
				EnsureChildControls();
				IDictionary ret = new Hashtable();
				_asServiceQuotas = new Hashtable();
				_asServiceComponentQuotas = new Hashtable();
				
				foreach(QuotaData q in GetServiceQuotaDatas())
				{
					string qgqtid = QGQT2String(q.quotaGroupId, q.quotaTypeId);
					double limit = GetQuotaValue(qgqtid);
					ret[qgqtid] = limit;
					_asServiceQuotas[qgqtid] = limit;
				}

				foreach(Object comp in GetServiceComponentObjects())
				{
					ServiceComponentData scomp = (ServiceComponentData)comp;
					int scomp_id = scomp.ServiceComponentID.ID;	
					CheckBox cb = m_ComponentsCheckboxes[scomp_id] as CheckBox;
					// Unchecked components are left out of the result and out of
					// AsServiceComponentQuotas entirely; they are not reported as 0.
					if (cb != null && cb.Checked)
					{
						IDictionary dic = new Hashtable();
						_asServiceComponentQuotas[scomp_id] = dic;
					
						foreach(QuotaData q in GetServiceComponentQuotaDatas(comp))
						{
							string qgqtid = QGQT2String(q.quotaGroupId, q.quotaTypeId);
							double limit = GetQuotaValue(qgqtid);
							ret[qgqtid] = limit;
							dic[qgqtid] = limit;
						}
					}
				}

				return ret;
			}
			set
			{
				if (value == null)
					return;

				EnsureChildControls();

				// Don't know which service component this quota belongs to
				// Populate a qgqt-id <-> scomponent-id hash

				Hashtable h = new Hashtable();

				foreach(object scomp in GetServiceComponentObjects())
				{
					ServiceComponentData s = (ServiceComponentData)scomp;
					int scomp_id = (int)s.ServiceComponentID.ID;

					foreach(QuotaData q in GetServiceComponentQuotaDatas(scomp))
					{
						string qgqtid = QGQT2String(q.quotaGroupId, q.quotaTypeId);
						h[qgqtid] = scomp_id;
					}
				}
				
				// We need to check the components first so that
				// the setting the values will not be disabled
				foreach(string qgqtid in value.Keys)
				{
					// Keys from the caller are upper-cased for control and component lookups but
					// read from value as given, so "ab;cd" finds the box registered as "AB;CD".
					object o = h[qgqtid.ToUpper()];
					if (o != null)
					{
						int scomp_id = (int)o;
						CheckBox cb = m_ComponentsCheckboxes[scomp_id] as CheckBox;
						if (cb != null)
						{
							cb.Checked = true;
						}
					}
					FiniteInfiniteBox fib =  m_QuotaControls[qgqtid.ToUpper()] as FiniteInfiniteBox;

					if(fib != null)
					{
						// A null value clears the box. Boxes whose keys are absent from value keep
						// their current text.
						if (value.Contains(qgqtid) && value[qgqtid] != null)
						{
							fib.Text = value[qgqtid].ToString();
						}
						else
						{
							fib.Text = "";
						}
					}
				}
			}
		}

		/// <summary>
		/// Accepts either input type registered under the key. A missing key, another control type,
		/// null text or unparsable text all yield 0.
		/// </summary>
		protected double GetQuotaValue(string qgqtid)
		{
			string sv = null;
			if (m_QuotaControls[qgqtid] is FiniteInfiniteBox)
			{
				FiniteInfiniteBox quota = m_QuotaControls[qgqtid] as FiniteInfiniteBox;
				sv = quota.Text;
			}
			else if (m_QuotaControls[qgqtid] is TextBox)
            {
            	TextBox quota = m_QuotaControls[qgqtid] as TextBox;
            	sv = quota.Text;
			}
			else
				return 0;
				
			if (sv != null)
			{
				try
				{
					double v = double.Parse(sv);
					return v;
				}
				catch(FormatException)
				{
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the upper-case lookup key; for example, ("ab", "cd") gives "AB;CD".
		/// </summary>
		protected static string QGQT2String(string quotaGroupID, string quotaTypeID)
		{
			return(string.Format("{0};{1}", quotaGroupID, quotaTypeID).ToUpper());
		}
		
		/// <summary>
		/// Component rows get a plain title plus a hidden checkbox that starts checked, so
		/// component quotas are included unless something unchecks them. The checkbox is keyed by
		/// component id, and Hashtable.Add throws if the same id is rendered twice.
		/// </summary>
		protected override void RenderQuotaTitle(TableCell cell, string title, bool isComponent)
		{
			if (!isComponent)
			{
				base.RenderQuotaTitle(cell, title, isComponent);
				return;
			}
			
			ServiceComponentData scomp = (ServiceComponentData)CurrentComponent;
			CheckBox cb = new CheckBox();
			cb.Visible = false;
			cb.Checked = true;
			cb.ID = string.Format("service_component_{0}", scomp.ServiceComponentID.ID);

			base.RenderQuotaTitle(cell, title, false);

			m_ComponentsCheckboxes.Add(scomp.ServiceComponentID.ID, cb);				
		}
	}
}
