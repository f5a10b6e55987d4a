#region Namespaces

using System;
using System.Web.UI.WebControls;
using System.Collections;
using System.Text;

using Minonex;
using LanmeFen.UI;
using LanmeFen.UI.I18N.Controls;
using LanmeFen.UI.Controls;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;
using Minonex.WVH;
using Minonex.ResourceManager;
using System.Web;
using System.Web.UI;
using LanmeFen.UI.FormTable;
using System.Web.SessionState;
using LanmeFen;
using System.Web.UI.HtmlControls;
using LanmeFen.Net.DNS;
using Minonex.CP;
using System.Security;
using Minonex.WVH.Resource;

#endregion Namespaces

namespace Minonex.CP.ispadmin.rm {
	#region Classes

	#region AddServer

	#region ServerCapacityDataSource

	public class ServerCapacityDataSource : PoolCapacityDataSource {

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerCapacityDataSource"/> class.
		/// </summary>
		/// <param name="serverid">The serverid.</param>
		public ServerCapacityDataSource(int serverid) {

			ServerID = serverid;
		}

		#endregion Constructor

		#region Methods

		/// <summary>
		/// Gets the capacities.
		/// </summary>
		/// <param name="poolid">The poolid.</param>
		/// <param name="search">The search.</param>
		/// <returns></returns>
		protected override CapacityDataList getCapacities(int poolid, SearchObject search) {
			try {
				WVH.IProvEngine provengine = ConnectionManager.CurrentProvEngine();
				ResourceData rdata = new ResourceData();
				rdata.id = ServerID;
				rdata = provengine.GetResource(rdata, false).Resource;
				CapacityData = provengine.GetResourceAllocations(search, rdata);
				PoolID = (int) rdata.poolId;
			}
			catch (Exception e) {
				SetErrorMessage(_("MSGID_895"), e);
				CapacityData = new CapacityDataList();
				CapacityData.items = new CapacityData[0];
				CapacityData.totalCount = 0;
			}
			return CapacityData;
		}
		#endregion Methods

		#region Properties

		public int ServerID {
			get { return _serverID; }
			set { _serverID = value; }
		}
		#endregion Properties

		#region Variables

		private int _serverID;

		#endregion Variables
	} // ServerCapacityDataSource

	#endregion ServerCapacityDataSource
	#region ResourceDataAccessor

	public class ResourceDataAccessor : IGlobalization {

		#region Emum

		public enum ResourceState { Free = 0, Shared, Dedicated, Unassigned = Free };

		#endregion Emum

		#region Constructor

		public ResourceDataAccessor(ResourceData rdata) {
			Source = rdata;
		}

		#endregion Constructor

		#region Properties

		public int ResourceID { get { return (int) Source.id; } }
		
		public string ResourceName {
			get { return Source.name; }
			set { Source.name = value; }
		}
		
		public string WarningLevel {
			get {
				if (Source.warningLevel != null) {
					String warning = (Source.warningLevel).ToString();
					if (warning == "0")
						return "";
					return warning;
				}
				else {
					return "";
				}
			}
			set {
				Source.warningLevel = (float?) float.Parse(value);
			}
		}

		public string ServiceName { get { return Source.quotaGroupData.description; } }
		
		public string Description {
			get {
				return Config.ContainsKey("Description") ? (Config["Description"] as string) : "";
			}
			set {
				Config["Description"] = value;
			}
		}
		
		public string ISAIPAddress {
			get {
				return Config.ContainsKey("ISAIPAddress") ? (Config["ISAIPAddress"] as string) : "";
			}
			set {
				Config["ISAIPAddress"] = value;
			}
		}

		public EDictionary Config {
			get {
				if (Source.config == null) {
					Source.config = new EDictionary();
				}
				return Source.config;
			}
		}
		
		public string PoolID { get { return Source.poolData.id.ToString(); } }
		
		public string PoolName { get { return Source.poolData.name; } }
		
		public string Owner { get {return Source.childRoleName; } }
		
		public string StateString {
			get {
				switch (State) {
					case ResourceState.Dedicated: return _("MSGID_694");
					case ResourceState.Shared: return _("MSGID_385");
					case ResourceState.Free: return _("MSGID_144");
					default: throw new InternalErrorException(_("MSGID_387"));
				}
			}
		}
		
		public ResourceState State {
			get {
				if (Source.childId != null) return ResourceState.Dedicated;
				if (Source.numAllocations != 0) return ResourceState.Shared;
				return ResourceState.Free;
			}
		}

		public string _(string str) {
			return GlobalStrings.GetString(str);
		}
		#endregion Properties

		#region Variables

		public ResourceData Source;

		#endregion Variables

	} // ResourceDataAccessor
	#endregion ResourceDataAccessor

	#region Platform

	#region Quota Columns

	#region Service

	#region DescriptionQuotaColumn

	/// <summary>
	/// Description QuotaColumn.
	/// Renders quota description.
	/// </summary>
	public class DescriptionQuotaColumn : QuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DescriptionQuotaColumn"/> class.
		/// </summary>
		public DescriptionQuotaColumn() : this(_("MSGID_891"))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DescriptionQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header of the Quota Column.</param>
		public DescriptionQuotaColumn(string header) : base(header)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell)
		{
			string id = (qdata.quotaTypeData.msgid == null ?
							qdata.quotaTypeData.description : qdata.quotaTypeData.msgid);
			EncLabel quotaTypeLabel = new EncLabel(_(id));
			cell.Controls.Add(quotaTypeLabel);

			string units = qdata.quotaTypeData.units;
			if ((units != null) && (units != "")) {
				cell.Controls.Add(HtmlUtil.nbsp());

				units = String.Format("[ {0} ]", units);
				cell.Controls.Add(new EncLabel(units));
			}
		}
		#endregion Methods

	} // DescriptionQuotaColumn

	#endregion DescriptionQuotaColumn
	#region RealLimitQuotaColumn

	/// <summary>
	/// Reals Limit QuotaColumn.
	/// Renders quota actual limit.
	/// </summary>
	public class RealLimitQuotaColumn : QuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="RealLimitQuotaColumn"/> class.
		/// </summary>
		public RealLimitQuotaColumn() : this(_("MSGID_970"))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RealLimitQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header of the Quota Column.</param>
		public RealLimitQuotaColumn(string header) : base(header)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell)
		{
		 	cell.Controls.Add(RenderQuotaValue(GetRealLimit(qdata), 0, false));
		}
		#endregion Methods

	} // RealLimitQuotaColumn

	#endregion RealLimitQuotaColumn
	#region AvailableQuotaColumn

	/// <summary>
	/// Available QuotaColumn.
	/// Renders quota available.
	/// </summary>
	public class AvailableQuotaColumn : QuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AvailableQuotaColumn"/> class.
		/// </summary>
		public AvailableQuotaColumn() : this(_("MSGID_227"))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AvailableQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header of the Quota Column.</param>
		public AvailableQuotaColumn(string header) : base(header)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell)
		{
			double val = GetLimit(qdata);
			if (val != -1 && qdata.allocated != null) 
				val -= (double) qdata.allocated;
		 	cell.Controls.Add(RenderQuotaValue(val, GetLimit(qdata), (bool) qdata.isFinite));
		}
		#endregion Methods

	} // AvailableQuotaColumn

	#endregion AvailableQuotaColumn
	#region SoldQuotaColumn

	/// <summary>
	/// Sold QuotaColumn.
	/// Renders quota sold.
	/// </summary>
	public class SoldQuotaColumn : QuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SoldQuotaColumn"/> class.
		/// </summary>
		public SoldQuotaColumn() : this(_("MSGID_471"))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SoldQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header of the Quota Column.</param>
		public SoldQuotaColumn(string header) : base(header)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell)
		{
			double val = (qdata.subAllocated == null) ? 0 : (double) qdata.subAllocated;
		 	cell.Controls.Add(RenderQuotaValue(val, GetLimit(qdata), (bool) qdata.isFinite));
		}
		#endregion Methods

	} // SoldQuotaColumn

	#endregion SoldQuotaColumn
	#region AllocatedQuotaColumn

	/// <summary>
	/// Allocated QuotaColumn.
	/// Renders quota allocated.
	/// </summary>
	public class AllocatedQuotaColumn : QuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AllocatedQuotaColumn"/> class.
		/// </summary>
		public AllocatedQuotaColumn() : this(_("MSGID_908"))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AllocatedQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header of the Quota Column.</param>
		public AllocatedQuotaColumn(string header) : base(header)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell)
		{
			double val = (qdata.allocated == null) ? 0 : (double) qdata.allocated;
		 	cell.Controls.Add(RenderQuotaValue(val, GetLimit(qdata), (bool) qdata.isFinite));
		}
		#endregion Methods

	} // AllocatedQuotaColumn

	#endregion AllocatedQuotaColumn
	#region UsageQuotaColumn

	/// <summary>
	/// Usage QuotaColumn.
	/// Renders quota usage.
	/// </summary>
	public class UsageQuotaColumn : QuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="UsageQuotaColumn"/> class.
		/// </summary>
		public UsageQuotaColumn() : this(_("MSGID_837"))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UsageQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header of the Quota Column.</param>
		public UsageQuotaColumn(string header) : base(header)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell)
		{
			double val = (qdata.usage == null) ? 0 : (double) qdata.usage;
		 	cell.Controls.Add(RenderQuotaValue(val, GetLimit(qdata), (bool) qdata.isFinite));
		}
		#endregion Methods

	} // UsageQuotaColumn

	#endregion UsageQuotaColumn
	#region EditServiceTotalQuotaColumn

	/// <summary>
	/// TotalDaughter QuotaColumn.
	/// Renders service level quota control.
	/// </summary>
	public class EditServiceTotalQuotaColumn : TotalQuotaColumn
	{
		#region Variables

		protected IDictionary m_QuotaControls;
		protected bool _isRevoke = false;

		#endregion Variables
		
		#region Constructor
	
		/// <summary>
		/// Initializes a new instance of the <see cref="EditServiceTotalQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header.</param>
		/// <param name="quotaControls">The quota controls.</param>
		public EditServiceTotalQuotaColumn(string header, IDictionary quotaControls) : base(header)
		{
			m_QuotaControls = quotaControls;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="EditServiceTotalQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header.</param>
		/// <param name="quotaControls">The quota controls.</param>
		/// <param name="isRevoke">if set to <c>true</c> [is revoke].</param>
		public EditServiceTotalQuotaColumn(string header, IDictionary quotaControls, bool isRevoke) : this(header, quotaControls){
			_isRevoke = isRevoke;
		}
		
		#endregion Constructor

		#region Methods
		
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell) {
			FiniteInfiniteBox quotaBox = null;
			
			if (_isRevoke) {
				// placing "unspecified"
				quotaBox = new FiniteInfiniteBox(_("MSGID_276"));
				
				// if limit is finite, set it as the default value 
				if ((bool) qdata.isFinite) {
					quotaBox.InfiniteNumber = qdata.limit.ToString();
				}
			} else {
				// have to work with FiniteInfiniteBox because it's already there
				quotaBox = new FiniteInfiniteBox();			
			}
			
			cell.Controls.Add(quotaBox);
			
			//we override the ID of the quota box so that we can identify it
			quotaBox.ID = QGQT2String(qdata.quotaGroupId, qdata.quotaTypeId);
			
			//add the control to the calee collection
			m_QuotaControls[quotaBox.ID] = quotaBox;

			quotaBox.Text = "0";			
			
			// adding validators
			if ((bool) qdata.isFinite && _isRevoke) {
				String errMsg = String.Format(_("MSGID_1109"),  qdata.quotaTypeData.description);
				int maxVal = (int) decimal.Floor(((decimal) qdata.limit));
				LanmeFen.UI.FormTable.RangeValidator validator = new LanmeFen.UI.FormTable.RangeValidator(quotaBox, errMsg, 0, maxVal);
				cell.Controls.Add(validator);
			}
			else {
				// let's now add our validator (-1 ou [0-9]*)
				String errMsg = String.Format(_("MSGID_723"), _(qdata.quotaTypeData.description));
				RegexValidator validator = new RegexValidator(quotaBox, @"(-1)|([0-9]*)", (String) errMsg);
				cell.Controls.Add(validator);
			}			
		}
		
		
		/// <summary>
		/// Converts a QuotaGroupId and a QuotaTypeId to a stirng.
		/// </summary>
		/// <param name="quotaGroupID">The quota group ID.</param>
		/// <param name="quotaTypeID">The quota type ID.</param>
		/// <returns></returns>
		protected static string QGQT2String(String quotaGroupID, String quotaTypeID) {
			return String.Format("{0};{1}",quotaGroupID, quotaTypeID).ToUpper();
		}
		
		
		#endregion Methods

	} // EditServiceTotalQuotaColumn

	#endregion EditServiceTotalQuotaColumn

	#region EditServiceRealLimitQuotaColumn

	/// <summary>
	/// RealDaughter QuotaColumn.
	/// Renders service level quota control.
	/// </summary>
	public class EditServiceRealLimitQuotaColumn : EditServiceTotalQuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EditServiceRealLimitQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header.</param>
		/// <param name="quotaControls">The quota controls.</param>
		public EditServiceRealLimitQuotaColumn(string header, IDictionary quotaControls)
			: base(header, quotaControls) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EditServiceRealLimitQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header.</param>
		/// <param name="quotaControls">The quota controls.</param>
		/// <param name="isRevoke">if set to <c>true</c> [is revoke].</param>
		public EditServiceRealLimitQuotaColumn(string header, IDictionary quotaControls, bool isRevoke) : this(header, quotaControls) {
			_isRevoke = false;
		}

		#endregion Constructor

		#region Methods
		
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell) {
			TextBox quotaBox = new TextBox();
			cell.Controls.Add(quotaBox);
			quotaBox.Width = Unit.Pixel(50);
			quotaBox.ID = "RealLimit" + EditServiceTotalQuotaColumn.QGQT2String(qdata.quotaGroupId, qdata.quotaTypeId);
			m_QuotaControls[quotaBox.ID] = quotaBox;
			quotaBox.Text = "0";

			// validate real limit quota 
			String errMsg = String.Format(_("MSGID_723"), _(qdata.quotaTypeData.description));
			RegexValidator validator = new RegexValidator(quotaBox, @"([0-9]*)", (String) errMsg);
			cell.Controls.Add(validator);			
		}
		#endregion Methods

	} // EditServiceRealLimitQuotaColumn

	#endregion EditServiceRealLimitQuotaColumn

	#endregion Service

	#region Resource

	#region EditResourceTotalQuotaColumn

	/// <summary>
	/// TotalDaughter QuotaColumn.
	/// Renders a textbox for editing the quota.
	/// </summary>
	public class EditResourceTotalQuotaColumn : EditTotalQuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EditResourceTotalQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header of the Quota Column.</param>
		/// <param name="quotaControls">control dictionary</param>
		public EditResourceTotalQuotaColumn(string header, IDictionary quotaControls) : base(header, quotaControls)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell)
		{
			FiniteInfiniteBox quotaBox = new FiniteInfiniteBox();
		 	cell.Controls.Add(quotaBox);
			quotaBox.ID = "X" + qdata.id.ToString();
			double val = GetLimit(qdata);
			quotaBox.Text = val.ToString();
			m_QuotaControls[quotaBox.ID] = quotaBox;
		
			//now let's initialize the QuotaInputValidator to only accept the good parameters
			String errMsg = String.Format(_("MSGID_327"), qdata.quotaTypeData.description);
			RegexValidator validator = new RegexValidator(quotaBox, @"(-1)|([0-9]*)", (String) errMsg);
			cell.Controls.Add(validator);			
		}
		#endregion Methods

	} // EditResourceTotalQuotaColumn

	#endregion EditResourceTotalQuotaColumn
	#region EditResourceRealLimitQuotaColumn

	/// <summary>
	/// RealDaughter QuotaColumn.
	/// Renders a textbox for editing the quota.
	/// </summary>
	public class EditResourceRealLimitQuotaColumn : EditTotalQuotaColumn
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EditResourceRealLimitQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header of the Quota Column.</param>
		/// <param name="quotaControls">control dictionary</param>
		public EditResourceRealLimitQuotaColumn(string header, IDictionary quotaControls) : base(header, quotaControls)
		{
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell)
		{
			TextBox quotaBox = new TextBox();
		 	cell.Controls.Add(quotaBox);
			quotaBox.Width = Unit.Pixel(50);
			quotaBox.ID = "R"+qdata.id.ToString();
			double val = GetRealLimit(qdata);
			quotaBox.Text = val.ToString();
			m_QuotaControls[quotaBox.ID] = quotaBox;
			
			//now let's initialize the QuotaInputValidator to only accept the good parameters
			String errMsg = String.Format(_("MSGID_327"), qdata.quotaTypeData.description);
			RegexValidator validator = new RegexValidator(quotaBox, @"([0-9]*)", (String) errMsg);
			cell.Controls.Add(validator);			
		}
		#endregion Methods

	} // EditResourceRealLimitQuotaColumn

	#endregion EditResourceRealLimitQuotaColumn

	#endregion Resource

	#region Revoke

	#region TransferTotalQuotaColumn

	/// <summary>
	/// Transfer Total Quota Column.
	/// Renders transfer quota control.
	/// </summary>
	public class TransferTotalQuotaColumn : TotalQuotaColumn
	{
		#region Variables

		protected IDictionary m_QuotaControls;

		#endregion Variables

		#region Constructor
	
		/// <summary>
		/// Initializes a new instance of the <see cref="TransferTotalQuotaColumn"/> class.
		/// </summary>
		/// <param name="header">The header.</param>
		/// <param name="quotaControls">The quota controls.</param>
		public TransferTotalQuotaColumn(string header, IDictionary quotaControls) : base(header)
		{
			m_QuotaControls = quotaControls;
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Initializes a Quota TableCell.
		/// </summary>
		/// <param name="qdata">The quotadata object to use for initialization.</param>
		/// <param name="cell">The cell.</param>
		public override void InitializeCell(QuotaData qdata, TableCell cell) {

			cell.VerticalAlign = VerticalAlign.Middle;

			TextBox quotaBox = new TextBox();
			cell.Controls.Add(quotaBox);
			quotaBox.ID = "X" + qdata.id.ToString();
			quotaBox.Width = Unit.Pixel(50);
			m_QuotaControls[quotaBox.ID] = quotaBox;

			//now let's initialize the QuotaInputValidator to only accept the good parameters
			String errMsg = String.Format(_("MSGID_327"), qdata.quotaTypeData.description);
			RegexValidator validator = new RegexValidator(quotaBox, @"(-1)|([0-9]*)", (String) errMsg);
			cell.Controls.Add(validator);
		}

		#endregion Methods

	} // TransferTotalQuotaColumn

	#endregion TransferTotalQuotaColumn

	#endregion Revoke

	#endregion Quota Columns

	#region QuotaColumnsCollection

	/// <summary>
	/// QuotaColumnsCollection
	/// </summary>
	public class QuotaColumnsCollection : IEnumerable
	{
		#region Variables

		private ArrayList m_Items = new ArrayList();

		#endregion Variables
	
		#region Methods

		/// <summary>
		/// Clears the collection
		/// </summary>
		public virtual void Clear()
		{
			m_Items.Clear();
		}

		/// <summary>
		/// Adds a column.
		/// </summary>
		/// <param name="col">The col.</param>
		public virtual void Add(QuotaColumn col)
		{
			m_Items.Add(col);
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public int Count {
			get
				{
					return m_Items.Count;
				}
		}

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return new Enumerator(m_Items);
		}

		#endregion Methods

		#region Enumerator class definition

		/// <summary>
		/// Enumerator for QuotaColumnsCollection.
		/// </summary>
		private class Enumerator : IEnumerator
		{
			#region Variables

			private int index;

			private ArrayList m_Items = new ArrayList();

			#endregion Variables
				
			#region Constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="Enumerator"/> class.
			/// </summary>
			/// <param name="items">The items.</param>
			public Enumerator(ArrayList items)
			{
				foreach (QuotaColumn column in items)
				{
					m_Items.Add(column);
				}

				Reset();
			}

			#endregion Constructor

			#region Methods

			/// <summary>
			/// Move to next one
			/// </summary>
			/// <returns></returns>
			public bool MoveNext()
			{
				return ++index < m_Items.Count;
			}

			#endregion Methods

			#region Properties

			/// <summary>
			/// Gets the current.
			/// </summary>
			/// <value>The current.</value>
			public object Current
			{
				get
				{
					if (index == -1){
						throw new InvalidOperationException("Use MoveNext before calling Current");
					}
					else if (index < m_Items.Count)
					{
						return m_Items[index];
					}
					else 
						return null; /* Null is returned when at the end of the list. */
				}
			}

			#endregion Properties

			#region Methods

			/// <summary>
			/// Resets the enumerator to its original state.
			/// </summary>
			public void Reset()
			{
				index = -1;
			}

			#endregion Methods
		}

		#endregion Enumerator class definition

	} // QuotaColumnsCollection

	#endregion QuotaColumnsCollection

	#region QuotaTable

	#region ResellerServiceInfo_QuotaTable

	/// <summary>
	/// Reseller ServiceInfo Quota Table.
	/// </summary>
	public class ResellerServiceInfo_QuotaTable : GenericServiceQuotaTable
	{
		#region Constructor

		public ResellerServiceInfo_QuotaTable(ResellerServiceInfo rsinfo) {
			_resellerServiceInfo = rsinfo;
			ShowAvailable = true;
			ShowSold = true;
			ShowUsage = true;
		}

		#endregion Constructor

		#region Methods

		protected override string GetServiceName() {
			return _(_resellerServiceInfo.Service.ServiceDisplayName) + " " + _resellerServiceInfo.Service.ServiceVersion;
		}

		protected override QuotaData[] GetServiceQuotaDatas() {
			return _resellerServiceInfo.Quotas;
		}

		protected override object[] GetServiceComponentObjects() {
			return _resellerServiceInfo.ServiceComponents;
		}

		protected override string GetServiceComponentName(object svccomp) {
			ResellerServiceComponentData obj = (ResellerServiceComponentData) svccomp;
			return _(obj.DisplayName);
		}

		protected override QuotaData[] GetServiceComponentQuotaDatas(object svccomp) {
			ResellerServiceComponentData obj = (ResellerServiceComponentData) svccomp;
			return obj.Quotas;
		}

		#endregion Methods

		#region Variables

		protected ResellerServiceInfo _resellerServiceInfo;

		#endregion Variables

	} // ResellerServiceInfo_QuotaTable

	#endregion ResellerServiceInfo_QuotaTable
	#region SiteServiceInfo_QuotaTable

	/// <summary>
	/// Site ServiceInfo Quota Table.
	/// </summary>
	public class SiteServiceInfo_QuotaTable : GenericServiceQuotaTable
	{
		#region Constructor

		public SiteServiceInfo_QuotaTable(ResellerServiceInfo rsinfo, SiteInfo sinfo) {
			_resellerServiceInfo = rsinfo;
			foreach (VirtualServiceInfo vsinfo in sinfo.Services) {
				if (vsinfo.VirtualService.ServiceID.ID == _resellerServiceInfo.Service.ServiceID.ID) {
					_vsInfo = vsinfo;
				}
			}	

			if (_vsInfo == null)
				throw new ArgumentException(_("MSGID_955"));

			ShowAvailable = true;
			ShowUsage = true;
		}
		#endregion Constructor

		#region Methods

		protected override string GetServiceName() {
			return _(_resellerServiceInfo.Service.ServiceDisplayName) + " " + _resellerServiceInfo.Service.ServiceVersion;
		}

		protected override QuotaData[] GetServiceQuotaDatas() {
			return _resellerServiceInfo.Quotas;
		}

		private bool _ComponentActive(ResellerServiceComponentData c) {
			foreach (VirtualServiceComponentData vsc in _vsInfo.VirtualServiceComponents) {
				if (vsc.ServiceComponentID.ID == c.ServiceComponentID.ID)
					return true;
			}
			return false;
		}

		protected override object[] GetServiceComponentObjects() {
			ArrayList arr = new ArrayList();
			foreach (ResellerServiceComponentData rsc in _resellerServiceInfo.ServiceComponents) {
				if (_ComponentActive(rsc))
					arr.Add(rsc);
			}

			return (object[]) arr.ToArray(typeof(ResellerServiceComponentData));
		}

		protected override string GetServiceComponentName(object svccomp) {
			ResellerServiceComponentData obj = (ResellerServiceComponentData) svccomp;
			return _(obj.DisplayName);
		}

		protected override QuotaData[] GetServiceComponentQuotaDatas(object svccomp) {
			ResellerServiceComponentData obj = (ResellerServiceComponentData) svccomp;
			return obj.Quotas;
		}

		#endregion Methods

		#region Variables

		protected ResellerServiceInfo _resellerServiceInfo;
		protected VirtualServiceInfo _vsInfo;

		#endregion Variables

	} // SiteServiceInfo_QuotaTable

	#endregion SiteServiceInfo_QuotaTable
	#region ResourceServiceQuotaTable

	public class ResourceServiceQuotaTable : GenericServiceQuotaTable
	{
		#region Constructor

		public ResourceServiceQuotaTable(ResourceDetails resource) : this() {
			_ResourceDetails = resource;
		}

		public ResourceServiceQuotaTable() {
			ShowRealLimits = true;
			ShowAvailable = true;
			ShowSold = true;
			ShowUsage = true;
		}

		#endregion Constructor

		#region Methods

		protected override string GetServiceName() {
			return _(_ResourceDetails.Service.DisplayName);
		}

		protected override QuotaData[] GetServiceQuotaDatas() {
			return _ResourceDetails.ServiceQuotas;
		}

		protected override object[] GetServiceComponentObjects() {
			return _ResourceDetails.ServiceComponents;
		}

		protected override string GetServiceComponentName(object svccomp) {
			ServiceComponentInstanceData obj = (ServiceComponentInstanceData) svccomp;
			return _(obj.DisplayName);
		}

		protected override QuotaData[] GetServiceComponentQuotaDatas(object svccomp) {
			ServiceComponentInstanceData obj = (ServiceComponentInstanceData) svccomp;
			QuotaData[] q = new QuotaData[obj.Quotas.Length];
			int i = 0;
			foreach (QuotaExtData qed in obj.Quotas) {
				q[i++] = qed.QuotaData;
			}
			return q;
		}

		#endregion Methods

		#region Variables

		protected ResourceDetails _ResourceDetails;

		#endregion Variables

	} // ResourceServiceQuotaTable

	#endregion ResourceServiceQuotaTable
	#region OverviewServiceQuotaTable

	public class OverviewServiceQuotaTable : ServiceInfo_QuotaTable
	{
		#region Constructor

		public OverviewServiceQuotaTable(ServiceInfo sinfo, QuotaData[] qdatalist) : base(sinfo) {
			_qdataDict = new Hashtable();
			foreach (QuotaData qdata in qdatalist) {
				_qdataDict[(QGQT2String(qdata.quotaGroupId, qdata.quotaTypeId))] = qdata;
			}

			ArrayList arr = new ArrayList();
			foreach (ServiceComponentData svccomp in sinfo.ServiceComponents) {
				QuotaData[] qsubset = GetQuotaDataSubset(svccomp.QuotaGroupID, svccomp.QuotaTypes);
				if (qsubset.Length > 0) {
					QInfo qinfo = new QInfo();
					qinfo.DisplayName = _(svccomp.DisplayName);
					qinfo.Quotas = qsubset;
					arr.Add(qinfo);
				}
			}
			_serviceComponents = (QInfo[]) arr.ToArray(typeof(QInfo));
		}

		#endregion Constructor

		#region Methods

		protected QuotaData[] GetQuotaDataSubset(string quotaGroupID, QuotaTypeData[] qtypes) {
			ArrayList arr = new ArrayList();
			QuotaData qdata;
			foreach (QuotaTypeData qt in qtypes) {
				qdata = _qdataDict[(QGQT2String(quotaGroupID, qt.id))] as QuotaData;
				if (qdata != null) {
					qdata.quotaTypeData = qt;
					arr.Add(qdata);
				}
			}
			return (QuotaData[]) arr.ToArray(typeof(QuotaData));
		}

		protected override QuotaData[] GetServiceQuotaDatas() {
			QuotaData[] q = base.GetServiceQuotaDatas();
			ArrayList arr = new ArrayList();
			QuotaData rq;
			foreach (QuotaData qdata in q) {
				rq = _qdataDict[(QGQT2String(qdata.quotaGroupId, qdata.quotaTypeId))] as QuotaData;
				if (rq != null) {
					rq.quotaTypeData = qdata.quotaTypeData;
					arr.Add(rq);
				}
			}
			return (QuotaData[]) arr.ToArray(typeof(QuotaData));
		}

		protected override object[] GetServiceComponentObjects() {
			return _serviceComponents;
		}

		protected override string GetServiceComponentName(object svccomp) {
			QInfo q = svccomp as QInfo;
			return _(q.DisplayName);
		}

		protected override QuotaData[] GetServiceComponentQuotaDatas(object svccomp) {
			QInfo obj = svccomp as QInfo;
			return obj.Quotas;
		}

		protected override void InitializeQuotaColumns() {
			QuotaColumns.Add(new DescriptionQuotaColumn());
			QuotaColumns.Add(new TotalQuotaColumn());
			if (DisplayRealLimits)
				QuotaColumns.Add(new RealLimitQuotaColumn());
		}

		protected override void RenderQuotaTitle(TableCell cell, string title, bool isComponent) {
			base.RenderQuotaTitle(cell, title, false);
		}

		#endregion Methods

		#region Variables

		public bool DisplayRealLimits = false;
		protected Hashtable _qdataDict;

		protected QInfo[] _serviceComponents;

		#endregion Variables

		#region Classes

		protected class QInfo {
			public string DisplayName;
			public QuotaData[] Quotas;
		}

		#endregion Classes

		protected static string QGQT2String(String quotaGroupID, String quotaTypeID) {
			return String.Format("{0};{1}", quotaGroupID, quotaTypeID).ToUpper();
		}

	} // OverviewServiceQuotaTable

	#endregion OverviewServiceQuotaTable

	#endregion QuotaTable

	#endregion Platform

	#endregion AddServer

	#endregion Classes
} // Minonex.CP.ispadmin.rm
