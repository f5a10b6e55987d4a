using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace LanmeFen.UI.Fliplist
{
	/// <summary>
	/// Enhances the DataGridColumn class to support a tightly integrated column that
	/// provides a number of actions that can be taken against the data grid.
	/// </summary>
	/// <remarks>
	/// Set the DataKeyField property to the key on your data source used to uniquely
	/// identify data items. This key will be placed in the NavigateUrl for anchor
	/// tags and the CommandArgument property of linkbuttons.
	/// </remarks>
	public class ActionsColumn : CustomColumn, IActionsColumn
	{
		#region Event

		public event CommandEventHandler Command;

		#endregion Event

		#region PrivateMemberVar

		private ActionsCollection _actions;
		private string _id;
		private string _diveInMessage;
		private bool _needToHandleDiveInMsg;

		#endregion PrivateMemberVar

		#region Constructor

		public ActionsColumn(string field)
			: this(field, "")
		{
		}
		public bool EncodeUrl = true;

		/// <summary>
		/// Constructor that stashes the set of actions and the title for the column
		/// </summary>
		/// <param name="field"></param>
		/// <param name="title"></param>
		public ActionsColumn(string field, string title)
			: base(title)
		{
			DataField = field;
			_actions = new ActionsCollection();
			_id = Guid.NewGuid().ToString();

			this.ItemStyle.Width = Unit.Pixel(30);
			this.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
		}

		#endregion Constructor

		#region Property

		public ActionsCollection Actions
		{
			get
			{
				return _actions;
			}
			set
			{
				_actions = value;
			}
		}

		public string Id
		{
			get
			{
				return _id;
			}
		}

		public string diveInMessage
		{
			get
			{
				return _diveInMessage;
			}
			set
			{
				_diveInMessage = value;
				_needToHandleDiveInMsg = true;
			}
		}

		#endregion Property

		#region Method

		public override void Initialize()
		{
			this.ItemStyle.Width = Unit.Pixel(30);
			this.HeaderText = "";
			base.Initialize();
		}

		public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType)
		{
			if (itemType != ListItemType.AlternatingItem && itemType != ListItemType.Item)
			{
				// allow base class to handle anything other than a data item
				base.InitializeCell(cell, columnIndex, itemType);
				return;
			}

			if (_needToHandleDiveInMsg && (diveInMessage != null))
			{
				foreach (IAction curAction in Actions)
				{
					if (curAction.ActionType == ActionType.DiveIn)
					{
						curAction.ConfirmationMsg = diveInMessage;
					}
				}
				_needToHandleDiveInMsg = false;
			}

			ABRadioButton radio = new ABRadioButton(this);
			radio.EncodeUrl = EncodeUrl;
			radio.Command += new CommandEventHandler(this.HandlePostbackCommand);
			radio.ColumnId = Id;
			cell.Controls.Add(radio);
		}
		#endregion Method

		#region EventHandler

		protected void HandlePostbackCommand(object sender, CommandEventArgs e)
		{
			if (Command != null)
			{
				Command(sender, e);
			}
		}

		#endregion Event Handlers
	}
}
