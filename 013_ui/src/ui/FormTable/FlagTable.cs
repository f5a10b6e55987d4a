using System;
using System.Web;
using System.Web.UI;
using Microsoft.Web.UI.WebControls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.FormTable
{
	public enum FormTableRowStyle
	{
		/// <summary>
		/// The field is editable in Edit/Add/Overview mode
		/// </summary>
		Editable,
		/// <summary>
		/// The field is editable in Add mode but is read-only
		/// in Edit/Overview mode.
		/// </summary>
		NonEditable,
		/// <summary>
		/// The field is invisible in Edit mode.
		/// </summary>
		Invisible
	}

    /// <summary>
    /// Table Flags
    /// </summary>
	public enum FormTableFlags
	{
		Required = 0x0001,
        // Don't use 0x0002 it is the RadioButton flag.
	}

	public enum FormTableMode
	{
		Overview,
		Add,
		Edit
	}

    public enum Units
    {
        None,
        Sec,
        Min,
        MBytes,
        KBytes,
        percent,
        KBs,
        Days,
        GBcycle
    }
}
