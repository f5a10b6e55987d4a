/*
 * Builds a data grid column of per-row action controls (image buttons or hyperlinks) from a
 * name-keyed collection of Action objects. Actions added with the + operator get an ordinal
 * position, and InitializeCell walks those positions to render each action once per data row, with
 * non-breaking spaces between them. Each rendered control gets a data-binding handler that reads
 * the row's DataRowView. It takes from the row the key for the button's CommandArgument or the
 * hyperlink's NavigateUrl, an optional boolean enable column, and, for the suspend/resume action,
 * its current state. Disabled buttons and links render as a 20-pixel blank image instead.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using Microsoft.Web.UI.WebControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.I18N;
using LanmeFen.Backend;
using Minonex.WVH;

namespace LanmeFen.UI.Fliplist.OLD
{
	/// <summary>
	/// Summary description for ActionsCollection
	/// </summary>
	public class ActionsCollection : Hashtable
	{
		/// <summary>
		/// Stores the action under its Name, replacing any entry with the same name, and gives it
		/// the last position. Example: adding to an empty collection gives position 0, and the next
		/// action gets 1. On a duplicate name Count does not grow, so the new action gets the same
		/// position as the last one added.
		/// </summary>
		public static ActionsCollection operator +(ActionsCollection actionsCol, Action action)
		{
			actionsCol[action.Name] = action;
			action.position = actionsCol.Count - 1;
			return actionsCol;
		}

	}

	/// <summary>
	/// Enhances the DataGridColumn class to support a tightly integrated column that
	/// provides a number of actions that can be taken against the data grid.
	/// </summary>
	/// <remarks>
	/// Set the DataKeyField property to the key on your data source used to uniquely
	/// identify data items. This key will be placed in the NavigateUrl for anchor
	/// tags and the CommandArgument property of linkbuttons.
	/// </remarks>
	[Obsolete("This class is obsolete. Use LanmeFen.UI.Fliplist.ActionsColumn instead")]
	public class ActionsColumn : CustomColumn
	{
		/// <summary>
		/// The delegate is read when InitializeCell runs and passed to each Action.Render, so only
		/// handlers subscribed before then reach the buttons.
		/// </summary>
		public event CommandEventHandler Command;

		/// <summary>
		/// Keyed by action name; the same Action objects are shared by every row of the grid.
		/// </summary>
		protected ActionsCollection m_Actions;
		public string diveInMessage;
		public string suspendresumeMessage;

		public ActionsCollection Actions
		{
			get
			{
				return m_Actions;
			}

			set
			{
				m_Actions = value;
			}
		}

		/// <summary>
		/// When true, the row key is URL-encoded before it is placed into a hyperlink's
		/// NavigateUrl.
		/// </summary>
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
			this.m_Actions = new ActionsCollection();
			this.ItemStyle.Width = Unit.Pixel(100);
			this.ItemStyle.Wrap = false;
			this.ItemStyle.VerticalAlign = VerticalAlign.Middle;
			this.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
			this.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			// Confirmation text for the diveIn button, looked up by message id; AddAttributes puts
			// it into that button's confirm prompt.
			this.diveInMessage = _("MSGID_556");
		}

		/// <summary>
		/// Header, footer and other non-data rows go to the base class. For data rows the controls
		/// are created here, and their row values are filled in later by the data-binding handlers.
		/// </summary>
		public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType)
		{
			int actionCounter;

			// allow base class to handle anything other than a data item
			if (itemType != ListItemType.AlternatingItem && itemType != ListItemType.Item)
			{
				base.InitializeCell(cell, columnIndex, itemType);
				return;
			}

			// iterate through our action items appending the action UI to the cell 
			bool checkAppendSpace = false;
			actionCounter = 0;
			// Runs Count times, and each pass looks for the action whose position equals the
			// counter, so controls appear in the order the actions were added. A counter value
			// with no matching action is skipped.
			for(int i=0;i<m_Actions.Count;i++)	
			{
				// find action that go with the current action counter
				Action curAction = null;
				foreach (Action action in m_Actions.Values)
				{
					if (action.position == actionCounter)
					{
						curAction = action;
						break;
					}
				}
				actionCounter++;

				if (curAction != null)
				{
					// A space goes only between two rendered controls, never before the first one.
					if (checkAppendSpace)
					{
						cell.Controls.Add(HtmlUtil.nbsp());
					}

					Control ctrl = curAction.Render(Command);
					// The control ID is the action name; the binding handlers use this ID to look
					// the action up again.
					ctrl.ID = curAction.Name;

					// Image buttons get confirmation prompts and button binding. Every other
					// control is treated as a hyperlink produced by ActionLink.
					if (ctrl is TwoStateImageButton)
					{
						AddAttributes(ctrl as TwoStateImageButton);
						ctrl.DataBinding += new EventHandler(ImageButton_DataBindingHandler);
					}
					else
					{
						ctrl.DataBinding += new EventHandler(HyperLink_DataBindingHandler);
					}

					cell.Controls.Add(ctrl);
					checkAppendSpace = true;
				}
			}
			cell.DataBinding += new EventHandler(this.DataBindingHandler);
		}

		/// <summary>
		/// Adds a built-in confirm prompt for the remove, diveIn and undelegate buttons, unless
		/// Render already set an onclick from the action's ConfirmationMessage. Other IDs get no
		/// prompt here.
		/// </summary>
		private void AddAttributes(ImageButton ctrl)
		{
			if ((ctrl.Attributes["onclick"] == null) || (ctrl.Attributes["onclick"] == ""))
			{
				switch (ctrl.ID)
				{
					case "remove":
						ctrl.Attributes.Add("onclick", "javascript: return confirm(\"Are you sure you want to remove this item?\");");
						break;

					case "diveIn":
						ctrl.Attributes.Add("onclick", "javascript: return confirm(\"" + this.diveInMessage + "\");");
						break;

					case "undelegate":
						ctrl.Attributes.Add("onclick", "javascript: return confirm(\"Are you sure that you want to undelegate this item?\");");
						break;

				}
			}
		}

		/// <summary>
		/// Runs for each row when the grid binds. The row key from the column's DataField becomes
		/// the button's CommandArgument, which the Command handlers receive.
		/// </summary>
		private void ImageButton_DataBindingHandler(object sender, System.EventArgs e)
		{

			TwoStateImageButton ctrl = (TwoStateImageButton)sender;
			DataGridItem curItem = (DataGridItem)ctrl.NamingContainer;
			DataRowView dataItem;

			// Nothing is bound when the naming container is missing or has no data item.
			if ((curItem == null) || (curItem.DataItem == null))
			{
				return;
			}

			dataItem = ((DataRowView)curItem.DataItem);
			ctrl.CommandArgument = dataItem[this.DataField].ToString();

			Action action = ((Action)this.m_Actions[ctrl.ID]);
			// For suspendresume, the row's DataField value picks the tooltip, image and confirm
			// text. Example: a value of "True" lowers to "true", so the button shows SuspendString
			// with suspend.gif and CommandName becomes "suspendresume?suspend". Any other value
			// gives ResumeString, resume.gif and "suspendresume?resume".
			if (action.Name.Equals("suspendresume"))
			{
				string suspended = dataItem[action.DataField].ToString();
				string alt = "";
				//if true, reset to suspend, if false, resume
				if (suspended.ToLower().Equals("true"))
				{
					// Init changes the shared Action, so its fields hold the state of the row
					// being bound; they are copied onto this row's button right below.
					action.Init(action.Name, action.SuspendString, "suspend.gif");
					alt = "suspend";
				}
				else
				{
					action.Init(action.Name, action.ResumeString, "resume.gif");
					alt = "resume";
				}

				//reset values
				TwoStateImageButton clone = ctrl;
				clone.ToolTip = action.Text;
				clone.ImageUrl = action.Image;
				clone.CommandName = clone.CommandName + "?" + alt;
				// The confirm prompt is the localized prefix, the chosen text and a question mark;
				// it is kept on the column and added to this button's onclick.
				this.suspendresumeMessage = _("MSGID_562") + action.Text + "?";
				clone.Attributes.Add("onclick", "javascript: return confirm(\"" + this.suspendresumeMessage + "\");");
			}
			// An empty EnableDisplayField means the button is always enabled. Otherwise the named
			// row column must hold a boolean, and false renders the button as a blank image.
			if (!action.EnableDisplayField.Equals(""))
			{
				bool enable = (bool)dataItem[action.EnableDisplayField];
				ctrl.Enabled = enable;
			}
		}

		/// <summary>
		/// Per-row binding for ActionLink hyperlinks, which fills the {0} placeholder in
		/// NavigateUrl with the row key.
		/// </summary>
		private void HyperLink_DataBindingHandler(object sender, EventArgs e)
		{
			HyperLink ctrl = (HyperLink)sender;
			DataGridItem curItem = (DataGridItem)ctrl.NamingContainer;
			DataRowView dataItem;

			if ((curItem == null) || (curItem.DataItem == null))
			{
				return;
			}

			dataItem = ((DataRowView)curItem.DataItem);
			// The key comes from the action's own DataField when it is set, and from the column's
			// DataField otherwise.
			ActionLink action = ((ActionLink)(m_Actions[ctrl.ID]));
			string keyval;

			// use the datafield from the Action itself if specified, else get the datakey
			if (action.DataField != null)
			{
				keyval = dataItem[action.DataField].ToString();
			}
			else
			{
				keyval = dataItem[this.DataField].ToString();
			}

			if (EncodeUrl)
			{
				// NavigateUrl is used as a format string. Example: "edit.aspx?id={0}" with the key
				// "a b" becomes "edit.aspx?id=a+b" when encoding, and keeps the space when not.
				ctrl.NavigateUrl = String.Format(ctrl.NavigateUrl, (HttpUtility.UrlEncode(keyval)));
			}
			else
			{
				ctrl.NavigateUrl = String.Format(ctrl.NavigateUrl, (keyval));
			}

			if (!action.EnableDisplayField.Equals(""))
			{
				bool enable = (bool)dataItem[action.EnableDisplayField];
				ctrl.Enabled = enable;
			}
		}
	}

	/// <summary>
	/// One action in an actions column. The name serves as control ID and command name, the text as
	/// tooltip, and the image as a path under the application's images folder. Optional fields name
	/// the row columns for the key and the enabled state.
	/// </summary>
	public class Action : IGlobalization
	{
		public string Name;
		public string Text;
		public string Image;
		public string DataField;
		public string SuspendString;
		public string ResumeString;
		/// <summary>
		/// Order of rendering within the column, assigned by the ActionsCollection + operator.
		/// </summary>
		public int position;
		protected bool validatable;

		/// <summary>
		/// Returns the localized string for a message id.
		/// </summary>
		public string _(string str)
		{
			return GlobalStrings.GetString(str);
		}

		/// <summary>
		/// Empty means the action is always enabled; otherwise this names a boolean row column.
		/// </summary>
		public string EnableDisplayField = "";
		/// <summary>
		/// When non-empty, Render adds it to the control as a client-side confirm prompt.
		/// </summary>
		public string ConfirmationMessage = "";

		public Action(string name, string text, string image)
		{
			Init(name, text, image);
		}
		public Action(string EnableDisplayField, string name, string text, string image)
		{
			this.EnableDisplayField = EnableDisplayField;
			Init(name, text, image);
		}

		public Action(string EnableDisplayField, ActionType actionType)
		{
			this.EnableDisplayField = EnableDisplayField;
			DelegateConstruction(actionType);
		}

		public Action(ActionType actionType)
		{
			DelegateConstruction(actionType);
		}

		public Action(ActionType actionType, bool validatable)
		{
			DelegateConstruction(actionType);
			this.validatable = validatable;
		}

		public bool CausesValidation
		{
			get
			{
				return validatable;
			}

			set
			{
				validatable = value;
			}
		}

		/// <summary>
		/// Sets name, text and image for each predefined type. Custom leaves them unset for the
		/// caller to fill. SuspendResume, and any other type not listed, throws.
		/// </summary>
		private void DelegateConstruction(ActionType actionType)
		{
			switch (actionType)
			{
				case ActionType.Add:
					this.Init("add", @_("MSGID_994"), "checkmark.gif");
					break;
				case ActionType.Edit:
					this.Init("edit", @_("MSGID_31"), "edit.gif");
					break;
				case ActionType.Remove:
					this.Init("remove", @_("MSGID_22"), "remove.gif");
					break;
				case ActionType.Overview:
					this.Init("overview", @_("MSGID_19"), "info.gif");
					break;
				case ActionType.DiveIn:
					this.Init("diveIn", @_("MSGID_285"), "auto_login.gif");
					break;
				case ActionType.Password:
					this.Init("password", @_("MSGID_53"), "change_password.gif");
					break;
				default:
					throw new Minonex.WVH.InternalErrorException("ActionType " + actionType + " not handled in DelegateConstruction");
				case ActionType.Custom:
					break;

			}
		}

		/// <summary>
		/// Only SuspendResume sets any fields here, and any other type leaves Name, Text and Image
		/// null. DataField names the row column whose "true" value picks the suspend state at
		/// binding time.
		/// </summary>
		public Action(string EnableDisplayField, string DataField, ActionType actionType, string suspendstring, string resumestring)
		{
			this.EnableDisplayField = EnableDisplayField;
			switch (actionType)
			{
				case ActionType.SuspendResume:
					this.Init("suspendresume", @_("MSGID_552"), "suspend.gif");
					this.DataField = DataField;
					this.SuspendString = suspendstring;
					this.ResumeString = resumestring;
					break;
			}
		}

		public Action(string DataField, ActionType actionType, string suspendstring, string resumestring)
		{
			switch (actionType)
			{
				case ActionType.SuspendResume:
					this.Init("suspendresume", @_("MSGID_552"), "suspend.gif");
					this.DataField = DataField;
					this.SuspendString = suspendstring;
					this.ResumeString = resumestring;
					break;
			}
		}

		/// <summary>
		/// Builds the image URL from the current request's application path, so it needs an active
		/// HTTP context. Example: application path "/app" and "edit.gif" give
		/// "/app/images/edit.gif".
		/// </summary>
		public void Init(string name, string text, string image)
		{
			this.Name = name;
			this.Text = text;
			this.Image = HttpContext.Current.Request.ApplicationPath + "/images/" + image;
		}

		/// <summary>
		/// Creates the image button with the action name as CommandName; the column then sets the
		/// ID and adds the binding.
		/// </summary>
		public virtual Control Render(CommandEventHandler eventHandler)
		{

			TwoStateImageButton ctrl = new TwoStateImageButton();
			ctrl.ImageUrl = this.Image;
			ctrl.ToolTip = this.Text;
			ctrl.CommandName = this.Name;
			ctrl.CausesValidation = this.validatable;
			ctrl.Command += eventHandler;
			AddConfirmationMessage(ctrl);
			return ctrl;
		}

		protected void AddConfirmationMessage(WebControl ctrl)
		{
			if ((ConfirmationMessage != null)
				&& (ConfirmationMessage != ""))
			{
				ctrl.Attributes.Add("onclick",
					"javascript: return confirm(\"" + this.ConfirmationMessage + "\");");
			}
		}
	}

	/// <summary>
	/// An action that renders as a hyperlink. NavigateUrl may contain a {0} placeholder that the
	/// column fills with the row key during binding.
	/// </summary>
	public class ActionLink : Action
	{
		public string NavigateUrl = "";
		public string TargetFrame = "";

		public ActionLink(ActionType actionType,
			string navigateUrl)
			: base(actionType)
		{
			NavigateUrl = navigateUrl;
		}
		public ActionLink(ActionType actionType,
			string navigateUrl,
			bool validatable)
			: this(actionType, navigateUrl)
		{
			this.validatable = validatable;
		}

		public ActionLink(
			string name,
			string text,
			string image,
			string navigateUrl) : base(name, text, image)
		{
			NavigateUrl = navigateUrl;
		}

		/// <summary>
		/// Unlike the base Render, this attaches no command handler and does not use
		/// CausesValidation; a click follows NavigateUrl.
		/// </summary>
		public override Control Render(CommandEventHandler eventHandler)
		{
			HyperLink ctrl = new ActionHyperLink();
			ctrl.ImageUrl = this.Image;
			ctrl.ToolTip = this.Text;
			ctrl.NavigateUrl = this.NavigateUrl;
			// TargetFrame is applied only when it is non-empty.
			if ((TargetFrame != null) && (TargetFrame != ""))
			{
				ctrl.Target = this.TargetFrame;
			}

			AddConfirmationMessage(ctrl);
			return ctrl;
		}
	}

	/// <summary>
	/// Image button that renders a 20x20 blank image while disabled, instead of a clickable button.
	/// </summary>
	internal class TwoStateImageButton : ImageButton
	{
		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			if (this.Enabled)
			{
				base.Render(writer);
				return;
			}

			Image image = new Image();
			image.ImageUrl = HttpContext.Current.Request.ApplicationPath + "/images/" + "blank.gif";
			image.Height = 20;
			image.Width = 20;

			image.RenderControl(writer);
		}
	}

	internal class ActionHyperLink : HyperLink, IGlobalization
	{
		public ActionHyperLink() : base()
		{

		}

		/// <summary>
		/// Sets the text and image from the action type. Types not listed, such as Custom, leave
		/// the text unset and imgName empty, so ImageUrl ends at the images folder.
		/// </summary>
		public ActionHyperLink(
			LanmeFen.UI.Fliplist.OLD.ActionType actionType) : base()
		{
			string imgName = "";
			switch (actionType)
			{
				case ActionType.Add:
					this.Text = @_("MSGID_994");
					imgName = "checkmark.gif";
					break;
				case ActionType.Edit:
					this.Text = @_("MSGID_31");
					imgName = "edit.gif";
					break;
				case ActionType.Remove:
					this.Text = @_("MSGID_22");
					imgName = "remove.gif";
					break;
				case ActionType.Overview:
					this.Text = @_("MSGID_19");
					imgName = "info.gif";
					break;
				case ActionType.DiveIn:
					this.Text = @_("MSGID_285");
					imgName = "auto_login.gif";
					break;
				case ActionType.Password:
					this.Text = @_("MSGID_53");
					imgName = "change_password.gif";
					break;
			}
			this.ImageUrl = HttpContext.Current.Request.ApplicationPath + "/images/" + imgName;
		}

		public ActionHyperLink(
			LanmeFen.UI.Fliplist.OLD.ActionType actionType,
			string navigateUrl) : this(actionType)
		{
			NavigateUrl = navigateUrl;
		}


		/// <summary>
		/// Same disabled rendering as TwoStateImageButton.
		/// </summary>
		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			if (this.Enabled)
			{
				base.Render(writer);
				return;
			}

			Image image = new Image();
			image.ImageUrl = HttpContext.Current.Request.ApplicationPath + "/images/" + "blank.gif";
			image.Height = 20;
			image.Width = 20;

			image.RenderControl(writer);
		}

		public string _(string str)
		{
			return GlobalStrings.GetString(str);
		}
	}
}
