/*
 * Declares four enums used by form tables: row styles, field flags, form modes and display units.
 * Most members are aliases that reuse another member's value, so they compare equal and are
 * interchangeable in casts and switches. Because of this, ToString on an aliased value may return
 * any of its names. Parsing any alias name gives the shared value.
 */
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
		Invisible,
		/// <summary>
		/// Aliases start here. They resolve to the first three styles (0 to 2), while the explicit
		/// values from 101 up stay clear of that range.
		/// </summary>
		AddMode = Editable,
		Alert = 101,
		AlwaysEditable = Editable,
		AppendPreserveLabel = 102,
		Bold = 103,
		Data = 104,
		Default = 105,
		Disabled = NonEditable,
		Display = NonEditable,
		DisplayEmpty = 106,
		Double = NonEditable,
		EditMode = Editable,
		FullWidth = 108,
		Hidden = Invisible,
		LabelStyle = NonEditable,
		Mask = 110,
		MultiLine = 111,
		None = Editable,
		Normal = 112,
		NotEditable = NonEditable,
		READ = NonEditable,
		READONLY = NonEditable,
		READ_ONLY = NonEditable,
		ReadOnly = NonEditable,
		Required = 113,
		Show = 114,
		SimpleText = 115,
		SolutionName = 116,
		StaticText = NonEditable,
		StatusBar = NonEditable,
		SupportStart = 118,
		Text = 119,
		Uneditable = NonEditable,
		VIEWONLY = NonEditable,
		Value = 120,
		enabledDisabled = 121
	}

    /// <summary>
    /// Table Flags
    /// </summary>
	public enum FormTableFlags
	{
		/// <summary>
		/// Every explicit value in this enum is zero or a single power of two, so values can be
		/// combined with bitwise OR and tested with AND without overlapping.
		/// </summary>
		Required = 0x0001,
        // Don't use 0x0002 it is the RadioButton flag.
		AutoPostBack = 4,
		CompareRequired = 8,
		DisplayInViews = 16,
		/// <summary>
		/// These aliases all equal 1, so testing for Mandatory or NotEmpty is the same as testing
		/// for Required.
		/// </summary>
		EditModeMandatory = Required,
		Mandatory = Required,
		NONE = 0,
		None = NONE,
		NotEmpty = Required,
		OptionalFlag = 512,
		REQUIRED = Required,
		ReadOnly = 1024,
		ReadOnlyFlag = 2048,
		RequiredField = Required,
		RootRequired = 8192,
		UI_INPUT = 16384,
		mandatory = Mandatory,
		none = NONE
	}

	public enum FormTableMode
	{
		Overview,
		Add,
		Edit,
		ADD = Add,
		AddForm = Add,
		AddMode = Add,
		ChangeInfo = Edit,
		Client = Add,
		Create = Add,
		DISPLAY = Overview,
		DataInput = Edit,
		Detail = Overview,
		Display = Overview,
		DisplayOnly = Overview,
		EDIT = Edit,
		EditForm = Edit,
		/// <summary>
		/// This resolves through Client to Add, so EditMode has the value 1, the same as Add and
		/// not Edit.
		/// </summary>
		EditMode = Client,
		EditShow = Edit,
		FORM_EDIT = Edit,
		FORM_NEW = Add,
		FORM_VIEW = Overview,
		Input = Edit,
		Modify = Edit,
		NEW = Add,
		New = Add,
		Normal = Edit,
		OVERVIEW = Overview,
		OverView = Overview,
		OverviewForm = Overview,
		Preferences = Edit,
		READONLY = Overview,
		READ_ONLY = Overview,
		ReadOnly = Overview,
		Readonly = Overview,
		RunTimeSetup = Edit,
		SHOW = Overview,
		Server = Add,
		Show = Overview,
		ShowForm = Overview,
		Summary = Overview,
		Update = Edit,
		VIEW = Overview,
		View = Overview,
		ViewOnly = Overview,
		add = Add,
		create = Add,
		editable = Edit,
		save = Edit
	}

    public enum Units
    {
        /// <summary>
        /// Implicit numbering gives None 0 through Bytes 9. The explicit 10, 11 and 12 below
        /// continue after Bytes without colliding.
        /// </summary>
        None,
        Sec,
        Min,
        MBytes,
        KBytes,
        percent,
        KBs,
        Days,
        GBcycle,
        Bytes,
        DAYS = Days,
        MINUTES = Min,
        MegaBytes = MBytes,
        MegaBytesPerMonth = 10,
        NONE = None,
        Percent = percent,
        Percentage = percent,
        PlainText = 11,
        SECONDS = Sec,
        Seconds = Sec,
        Time = 12
    }
}
