/*
 * An ArrayList of form rows adds an indexer that casts each entry back to FormTableRow. Entries
 * added as other types throw InvalidCastException when read through it.
 */
using System.Collections;

namespace LanmeFen.UI.FormTable
{
	/// <summary>
	/// Rows of a table.
	/// </summary>
	public class FormTableRowCollection : ArrayList
	{
		public FormTableRowCollection() : base()
		{
		}
		
		public virtual void Add(FormTableRow row)
		{
			base.Add(row);
		}

		public new FormTableRow this[int i]
		{
			get
			{
				return (FormTableRow)base[i];
			}
		}

	}
}
