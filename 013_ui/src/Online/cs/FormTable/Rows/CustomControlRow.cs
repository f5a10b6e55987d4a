/*
 * A static row puts each added control into its own cell, with the row's width split equally among
 * them. Controls are placed in the order they were added.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

namespace LanmeFen.UI.FormTable
{
  public class CustomControlRow : FormTableStaticRow
  {
    public CustomControlRow(int colspan) 
    {
      this.colspan = colspan;
    }

    /// <summary>
    /// The mode is not used; this always means a column span of 3.
    /// </summary>
    public CustomControlRow(CustomControlRowMode mode) : this(3)
    {
    }

    private int colspan;

    private ArrayList m_ControlArray = new ArrayList();

    public void Add(Control ctrl)
    {
      m_ControlArray.Add(ctrl);
    }

    public override void CreateOverviewRow(TableRow row)
    {
      foreach(Control ctrl in m_ControlArray)
      {
        TableCell cell = new TableCell();
        // Integer division: 3 controls give 33% each.
        cell.Width = Unit.Percentage(100 / m_ControlArray.Count);
        row.Cells.Add(cell);
        // Every cell gets the same span, so n controls cover n times colspan columns.
        cell.ColumnSpan = colspan;
        cell.Controls.Add(ctrl);

        AddEmbeddedHelp(cell);
      }
    }
  }
}
