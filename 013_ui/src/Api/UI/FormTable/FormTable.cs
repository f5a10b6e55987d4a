/*
 * Builds a web form as one table: an optional title row, optional login text, a row per form row,
 * and a button row. CreateChildControls assembles the table. SetFormProperties and
 * GetFormProperties call EnsureChildControls first, so rows exist before values pass to and from
 * them, keyed by row ID. Every button's Command goes through OnCommand to the single Command
 * event. During pre-render the control shows the required-field legend and marks text rows whose
 * validators failed.
 */
namespace LanmeFen.UI.FormTable
{
   using System;
   using System.Collections;
   using System.Web.UI;
   using System.Web.UI.WebControls;
   using LanmeFen.UI;
   using LanmeFen.UI.I18N;

   public class FormTable : WebControl, INamingContainer, IGlobalization, IHelp
   {
      /// <summary>
      /// Set only by RenderLegend, so it stays null when the button row is not built and
      /// OnPreRender then skips the legend check.
      /// </summary>
      private Control legend;
      /// <summary>
      /// Backing delegate for the Command event; OnCommand invokes it and does nothing while it has
      /// no subscribers.
      /// </summary>
      private CommandEventHandler handler;
      private FormTableRowCollection m_Rows;
      private string m_Title;
      private FormTableMode m_Mode;
      protected MinonexTable m_Table;
      private IContextHelp m_HelpUrl;
      private bool m_Cancel;
      private string m_TitleCss;
      private string m_TitleSpanCss;
      /// <summary>
      /// Buttons from AddButton; when empty, RenderButtons builds default buttons chosen by Mode.
      /// </summary>
      private ArrayList _customButtons;
      public bool HasButtons;
      public bool HasLoginText;

      public FormTable()
      {
         // Buttons are on by default, so the button row is built unless a caller sets HasButtons
         // to false before child controls are created.
         HasButtons = true;
         m_Rows = new FormTableRowCollection();
         m_Table = new MinonexTable();
         _customButtons = new ArrayList();
         // Cancel defaults to true, so the default buttons include a cancel button.
         Cancel = true;
      }

      public FormTable(Unit width) : this()
      {
         // The width goes on the inner table, not on this control.
         m_Table.Width = width;
      }

      public virtual void SetFormProperties(System.Collections.IDictionary properties)
      {
         // Forces the rows to be created so that assigning DataItem reaches live controls. Only
         // keys matching a data row's ID are applied; other rows keep their values and extra keys
         // are ignored.
         EnsureChildControls();
         foreach (FormTableRow row in Rows)
         {
            if (row is FormTableDataRow)
            {
               FormTableDataRow drow = (FormTableDataRow) row;
               if (properties.Contains(drow.ID))
                  row.DataItem = properties[drow.ID];
            }
         }
      }

      public virtual IDictionary GetFormProperties()
      {
         Hashtable props = new Hashtable();
         // Fills a fresh Hashtable, so keys come only from data rows whose DataItem could be read.
         GetFormProperties(props);
         return props;
      }

      public virtual void GetFormProperties(IDictionary properties)
      {
         EnsureChildControls();
         foreach (FormTableRow row in Rows)
         {
            // A row whose DataItem throws is skipped. In a dictionary passed in by the caller, an
            // existing entry for that ID is left unchanged.
            try
            {
               if (row is FormTableDataRow)
               {
                  FormTableDataRow drow = (FormTableDataRow) row;
                  properties[drow.ID] = row.DataItem;
               }
            }
            catch (Exception)
            {
               // do nothing. Unset controls go here.
            }
         }
      }

      public virtual TableRow CreateEmptyRow()
      {
         TableRow row = new TableRow();
         // The row is appended to the inner table at once. If this is called before
         // CreateChildControls, the row lands above the title row, which is added later.
         this.m_Table.Rows.Add(row);
         return row;
      }

      /// <summary>
      /// Buttons are placed only when RenderButtons runs during child control creation, so call
      /// this before that point. CommandName equals the id, which lets Command subscribers tell
      /// buttons apart.
      /// </summary>
      public virtual Button AddButton(string id, string text, bool causesValidation)
      {
         HasButtons = true;
         Button button = new Button();
         button.ID = id;
         button.Command += new CommandEventHandler(Button_Command);
         button.Width = Unit.Pixel(100);
         button.CssClass = "button";
         button.Text = text;
         button.CommandName = id;
         button.CausesValidation = causesValidation;
         _customButtons.Add(button);
         return button;
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);
      }

      protected override void OnPreRender(EventArgs e)
      {                        
         base.OnPreRender (e);
         if (HasButtons)
         {
            if (legend != null)
            {                                                                        
               // The legend becomes visible once any validator on the page is an RFValidator; one
               // match is enough.
               foreach (IValidator _validator in Page.Validators)
               {
                  if(_validator is RFValidator)
                  {
                     legend.Visible = true;
                     break;
                  }
               }
            }
         }
         
         // The result is used without a null check, so the hosting page is expected to derive from
         // BaseWebForm.
         BaseWebForm bwf = Page as BaseWebForm;
         if (bwf.validated && !Page.IsValid)
         {
            /*
             * On POST check for error on each TextBoxRow and show error.
             */
            ArrayList errors = new ArrayList();
            // Gathers the IDs of controls whose validators failed. The loop casts each entry in
            // Page.Validators to BaseValidator.
            foreach(BaseValidator val in Page.Validators)
            {
               if (!val.IsValid)
               {
                  errors.Add(val.ControlToValidate);
               }
            }
            foreach(FormTableRow row in Rows)
            {
               TextBoxRow tRow = row as TextBoxRow;
               if (tRow != null)
               {
                  // Matches on the data control's ID. For example, a failed validator with
                  // ControlToValidate "email" flags the TextBoxRow whose DataControl.ID is
                  // "email".
                  if (errors.Contains(tRow.DataControl.ID))
                  {
                     tRow.ShowError();
                  }
               }
            }
         }
      }

      protected override void CreateChildControls()
      {
         // The table goes into Controls first, so later rows are appended to a table already in
         // the control tree. Order follows: title, login text, form rows, buttons.
         Controls.Add(m_Table);
         if ((Title != null) && !Title.Equals(""))
            m_Table.Rows.Add(RenderTitleRow());
         if (HasLoginText)
         {
            RenderLoginText(m_Table);
         }
         foreach (FormTableRow row in Rows)
         {
            row.Create(this);
         }
         if (HasButtons)
            RenderButtons(m_Table);
      }

      protected virtual void RenderLoginText(Table table)
      {
      }

      protected virtual TableRow RenderTitleRow()
      {
         TitleTableRow row = new TitleTableRow();
         row.Text = Title;
         // Spans three columns to match the button row: one legend cell plus one cell spanning
         // two.
         row.ColumnSpan = 3;

         if ((TitleCss != null) && (TitleCss != ""))
         {
            row.CellCss = TitleCss;
         }
         if ((TitleSpanCss != null) && (TitleSpanCss != ""))
         {
            row.CellSpanCss = TitleSpanCss;
         }

         if (Help != null)
         {
            row.HelpControl = CreateHelpControl();
         }
         return row;
      }

      protected virtual void RenderLegend(TableRow row)
      {
         TableCell legendCell = new TableCell();
         legendCell.CssClass = "tableContent-subTitle";
         // Starts hidden; OnPreRender makes it visible when the page has an RFValidator.
         LiteralControl _legend = new LiteralControl (string.Format("<font color=#ff0000>* {0}</font>", _("MSGID_2299CF1B")));
         _legend.ID = "legend";      
         _legend.Visible = false;
         legendCell.HorizontalAlign = HorizontalAlign.Left;
         legendCell.Controls.Add(_legend);
         legend = _legend;
         row.Cells.Add(legendCell);         
      }
      
      protected virtual void RenderButtons(Table table)
      {
         TableRow row = new TableRow();
         table.Rows.Add(row);
         RenderLegend(row);         
         TableCell cell = new TableCell();

         cell = new TableCell();
         cell.ColumnSpan = 2;
         cell.CssClass = "tableContent-subTitle";
         cell.HorizontalAlign = HorizontalAlign.Right;
         row.Cells.Add(cell);

         if (_customButtons.Count > 0)
         {
            // A non-breaking space goes between custom buttons but not before the first. Three
            // buttons render as button, space, button, space, button.
            bool addSpacer = false;
            foreach (Button button in _customButtons)
            {
               if (addSpacer)
               {
                  cell.Controls.Add(HtmlUtil.nbsp());
               }
               addSpacer = true;
               cell.Controls.Add(button);
            }
         }
         else
         {
            Button b = new Button();
            cell.Controls.Add(b);
            b.Command += new CommandEventHandler(Button_Command);
            b.CssClass = "button";
            if (Mode == FormTableMode.Add)
            {
               b.CommandName="add";
               b.Text = _("MSGID_994");
            }

            // In Add mode with this particular title, the add button gets different text and a
            // confirm prompt. When the user declines, the handler returns false and the click does
            // not post back.
            if (Mode == FormTableMode.Add && Title == _("MSGID_4F04538")) {
               b.CommandName="add";
               string friendUpdateMsg = _("MSGID_DC41FE");
               b.Attributes.Add("onclick", "if(confirm('" + friendUpdateMsg  + "')){}else{return false}");
               b.Text = _("MSGID_1045");
            }
            else if (Mode == FormTableMode.Edit)
            {
               b.CommandName="save";
               b.Text = _("MSGID_920");
            }
            else if (Mode == FormTableMode.ReadOnly)
            {
               b.CommandName="edit";
               b.Text = _("MSGID_31");
            }
            

            // The space is added even when Cancel is false, so it can trail the only button.
            cell.Controls.Add(HtmlUtil.nbsp());
            if (Cancel)
            {
               b = new Button();
               cell.Controls.Add(b);
               b.Command += new CommandEventHandler(Button_Command);
               b.CssClass = "button";
               b.Text = _("MSGID_395");
               // Cancel skips validation, so it posts back even when the form has invalid input.
               b.CausesValidation = false;
               b.CommandName = "cancel";
            }
         }
      }

      protected void Button_Command(object sender, CommandEventArgs e)
      {
         // Every button funnels through here, so subscribers branch on CommandName: "add", "save",
         // "edit", "cancel", or an AddButton id.
         OnCommand(e);
      }

      private void Suggest_Click(object sender, EventArgs e)
      {
         Suggest();
      }

      protected virtual void OnCommand(CommandEventArgs e)
      {
         if (handler != null)
         {
            handler(this, e);
         }
      }

      protected virtual void Suggest()
      {
      }

      // Public Properties
      public virtual FormTableRowCollection Rows
      {
         get
         {
            return m_Rows;
         }
         set
         {
            m_Rows = value;
         }
      }

      public string Title
      {
         get
         {
            return m_Title;
         }
         set
         {
            m_Title = value;
         }
      }

      public string TitleCss
      {
         get
         {
            return m_TitleCss;
         }
         set
         {
            m_TitleCss = value;
         }
      }

      public string TitleSpanCss
      {
         get
         {
            return m_TitleSpanCss;
         }
         set
         {
            m_TitleSpanCss = value;
         }
      }

      public FormTableMode Mode
      {
         get
         {
            return m_Mode;
         }
         set
         {
            m_Mode = value;
         }
      }

      public Table Table
      {
         get
         {
            return m_Table;
         }
      }

      public IContextHelp Help
      {
         get
         {
            return m_HelpUrl;
         }
         set
         {
            m_HelpUrl = value;
         }
      }

      public bool Cancel
      {
         get
         {
            return m_Cancel;
         }
         set
         {
            m_Cancel = value;
         }
      }

      // Public Events
      public event CommandEventHandler Command
      {
         // Synchronized accessors lock on this instance while delegates are combined or removed.
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
         add
         {
            handler += value;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
         remove
         {
            handler -= value;
         }
      }

      // Localization
      public string _(string str)
      {
         // Every visible label goes through this lookup by message ID; subclasses and rows can
         // call it too.
         return GlobalStrings.GetString(str);
      }

      protected virtual TableCell RenderHelp()
      {
         TableCell helpCell = new TableCell();
         // Without Help the cell stays empty but is still returned, so table layout keeps its
         // column.
         if (Help != null)
         {
            helpCell.Attributes.Add("align", "right");
            helpCell.Controls.Add(CreateHelpControl());
         }
         return helpCell;
      }

      protected virtual Control CreateHelpControl()
      {
         // Help must be set before calling; both callers in this class check it first.
         HelpAnchor anchor = Help.getAnchor();
         anchor.Attributes.Add("align", "right");
         return anchor;
      }
   }
}
