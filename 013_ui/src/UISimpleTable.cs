/*
 * A table control builds simple record displays from helper methods. These produce label/value
 * rows, spanning text rows, checkbox-image rows and link rows. The columns field sets how many
 * columns spanning cells cover. A title row adds an extra help cell after its spanning cell.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI
{
  /// <summary>
  /// Here are tables which are representations of Data Records
  /// </summary>
  public class SimpleTable : System.Web.UI.WebControls.Table, IHelp
  {
    /// <summary>
    /// Optional help provider; when it is null the title row's help cell is empty.
    /// </summary>
    private IContextHelp  m_HelpUrl;

    public string TitleCss = "head3";
    public string SubHeaderCss = "head4";
    public string CellCss="cell1";
    public string HelpCss = "help";

    /// <summary>
    /// The span used by title, sub-heading, help and single-cell rows.
    /// </summary>
    public int columns = 2;

    public SimpleTable() : base()
    {
      this.CssClass = "FormTable";
      this.CellSpacing = 1;
      this.CellPadding = 1;
    }

    public IContextHelp Help
    {
      get { return m_HelpUrl; }
      set { m_HelpUrl = value; }
    }

    /// <summary>
    /// An empty cell is still returned when no help is set, so the title row always has two cells.
    /// </summary>
    protected virtual TableCell RenderHelp()
    {
      TableCell cell = new TableCell();
      if (Help != null)
      {
        cell.Attributes.Add("align", "right");
        cell.Controls.Add(Help.getAnchor());
      }
      return cell;
    }

    protected TableCell cell1(string text)
    {
      TableCell result = cell(text);
      // The label column is fixed at 250 pixels.
      result.Width = Unit.Pixel(250);
      return result;
    }
    
    protected TableCell cell(string text)
    {
      return cell(text, CellCss);
    }

    protected TableCell cell(string text, string CssStyle)
    {
      TableCell cell = new TableCell();
      cell.Text = text;
      cell.CssClass = CssStyle;      
      return cell;
    }

    protected TableRow tr(string text1, string text2)
    {
      TableRow row = new TableRow();
      row.Cells.Add(cell1(text1));
      row.Cells.Add(cell(text2));
      return row;
    }

    protected TableRow EmptyRow()
    {
      TableRow row = new TableRow();
      return row;
    }

    public void AddSubHeadingRow(string text)
    {
      AddSpanRow(text, this.SubHeaderCss);
    }

    public void AddTitleRow(string text)
    {
      TableRow row = EmptyRow();
      TableCell titleCell = cell (text, this.TitleCss);
      // The title cell spans columns, and the help cell follows it, so with columns = 2 the row
      // covers 3 columns.
      titleCell.ColumnSpan = columns;
      row.Cells.Add(titleCell);      
      row.Cells.Add(RenderHelp());      
      Rows.Add(row);
    }

    public void AddHelpRow(string text)
    {
      AddSpanRow (text, HelpCss);
    }

    protected void AddSpanRow(string text, string CssClass)
    {
      TableRow row = EmptyRow();
      TableCell spanCell = cell (text, CssClass);
      spanCell.ColumnSpan = columns;
      row.Cells.Add(spanCell);
      Rows.Add(row);
    }

    public void AddRow(TableCell cell)
    {
      TableRow row = EmptyRow();
      // Any ColumnSpan the caller set on the cell is replaced.
      cell.ColumnSpan = columns;
      row.Cells.Add(cell);
      Rows.Add(row);
    }

    public void AddRow(string text)
    {
      AddSpanRow (text, CellCss);
    }

    public void AddRow(string text1, string text2)
    {
      TableRow row = EmptyRow();
      row.Cells.Add(cell1(text1));
      row.Cells.Add(cell(text2));
      Rows.Add(row);
    }

    public void AddCheckBoxRow(string text1, bool status)
    {
      TableRow row = EmptyRow();
      row.Cells.Add(cell1(text1));
      // The check cell also uses cell1, so it is 250 pixels wide too.
      TableCell checkCell = cell1("");
      Image image = new Image();
      image.ImageUrl = HttpContext.Current.Request.ApplicationPath + "/images/check.gif";
      // With status false the image is not rendered, and the cell stays empty.
      image.Visible= status;
      checkCell.Controls.Add(image);
      row.Cells.Add(checkCell);
      Rows.Add(row);
    }

    public void AddHrefRow(string label, string url)
    {
      // The URL also serves as the link text.
      AddHrefRow(label, url, url);
    }
    public void AddHrefRow(string label, string url, string displayText)
    {
      // The link opens in a window named "new" and is shown in bold, underlined text.
      string link = "<a href=\"" + url + "\" target=new ><b><u>" +
        displayText + "</u></b></a>";
      AddRow(label, link);
    }
  }
}
