/*
 * Builds an editable quota table for one resource and turns the edited values back into QuotaData
 * records. InitializeQuotaColumns hands the shared m_QuotaControls dictionary to the total and
 * real-limit edit columns. getQuota later reads that dictionary by quota id, with an "X" prefix
 * for the total limit and an "R" prefix for the real limit. Service quotas come first in the
 * result, followed by each service component's quotas in the order the base class returns them.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.UI.FormTable;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.rm
{
    public class EditResourceServiceQuotaTable : ResourceServiceQuotaTable
    {
        /// <summary>
        /// Read here with keys of the form "X" plus id and "R" plus id, so whatever fills it must
        /// use the same keys.
        /// </summary>
        private IDictionary m_QuotaControls = new Hashtable();
        /// <summary>
        /// In this class it is read only by InitializeQuotaColumns, so it has to be set before the
        /// columns are built to have any effect.
        /// </summary>
        public bool ShowTotalLimits = true;

        public EditResourceServiceQuotaTable(ResourceDetails resource)
            : base(resource)
        {
        }

        public EditResourceServiceQuotaTable()
        {
        }

        protected override void InitializeQuotaColumns()
        {
            QuotaColumns.Add(new DescriptionQuotaColumn());
            if (ShowTotalLimits)
            {
                QuotaColumns.Add(new EditResourceTotalQuotaColumn(_("MSGID_337"), m_QuotaControls));
            }
            if (ShowRealLimits)
            {
                QuotaColumns.Add(new EditResourceRealLimitQuotaColumn(_("MSGID_970"), m_QuotaControls));
            }
            QuotaColumns.Add(new AvailableQuotaColumn());
            QuotaColumns.Add(new SoldQuotaColumn());
            QuotaColumns.Add(new UsageQuotaColumn());
        }

        public ResourceDetails Resource
        {
            set { _ResourceDetails = value; }
            get { return _ResourceDetails; }
        }

        /// <summary>
        /// Returns 0 when no box is registered under "X" plus id or its text does not parse. For
        /// example, "250" gives 250, "" gives 0, and "-1" gives -1, which getQuota treats as
        /// unlimited.
        /// </summary>
        protected double GetQuotaValue(string qgqtid)
        {
            FiniteInfiniteBox quota = m_QuotaControls["X" + qgqtid] as FiniteInfiniteBox;
            if (null == quota)
                return 0;

            if (quota != null && quota.Text != null)
            {
                try
                {
                    double v = Double.Parse(quota.Text);
                    return v;
                }
                catch (FormatException)
                {
                }
            }
            return 0;
        }

        /// <summary>
        /// Follows the same parsing rules, so when no real-limit control exists every real limit
        /// comes back as 0.
        /// </summary>
        protected double GetRealLimitQuotaValue(string qgqtid)
        {
            TextBox quota = m_QuotaControls["R" + qgqtid] as TextBox;
            if (null == quota)
                return 0;

            if (quota != null && quota.Text != null)
            {
                try
                {
                    double v = Double.Parse(quota.Text);
                    return v;
                }
                catch (FormatException)
                {
                }
            }
            return 0;
        }

        public QuotaData[] getQuota()
        {
            ArrayList retVal = new ArrayList();

            QuotaData[] rq = GetServiceQuotaDatas();
            if (null != rq)
                foreach (QuotaData q in rq)
                {
                    string qid = q.id.ToString();
                    double limit = GetQuotaValue(qid);
                    double real_limit = GetRealLimitQuotaValue(qid);

                    // A value of -1 marks the quota unlimited with limit 0. Any other number,
                    // including the 0 that comes from empty or bad input, becomes a finite limit.
                    if (limit == -1)
                    {
                        q.isFinite = false;
                        q.limit = 0;
                    }
                    else
                    {
                        q.isFinite = true;
                        q.limit = limit;
                    }
                    q.real_limit = real_limit;
                    retVal.Add(q);
                }

            // Without component objects only the service-level quotas are returned. A null quota
            // list for one component is skipped.
            object[] qsc = GetServiceComponentObjects();
            if (null == qsc)
                return (QuotaData[])retVal.ToArray(typeof(QuotaData));

            foreach (Object c in qsc)
            {
                QuotaData[] qlist = GetServiceComponentQuotaDatas(c);
                if (null == qlist)
                    continue;

                foreach (QuotaData q in qlist)
                {
                    string qid = q.id.ToString();
                    double limit = GetQuotaValue(qid);
                    double real_limit = GetRealLimitQuotaValue(qid);

                    if (limit == -1)
                    {
                        q.isFinite = false;
                        q.limit = 0;
                    }
                    else
                    {
                        q.isFinite = true;
                        q.limit = limit;
                    }
                    q.real_limit = real_limit;
                    retVal.Add(q);
                }
            }
            return (QuotaData[])retVal.ToArray(typeof(QuotaData));
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Building child controls during init lets ASP.NET load view state and posted values
            // into the boxes, so they hold the user's input when getQuota reads them.
            EnsureChildControls();
        }
    }
}
