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
		AddMode,
		Alert,
		AlwaysEditable,
		AppendPreserveLabel,
		Bold,
		Data,
		Default,
		Disabled,
		Display,
		DisplayEmpty,
		Double,
		EditMode,
		FullWidth,
		Hidden,
		LabelStyle,
		Mask,
		MultiLine,
		None,
		Normal,
		NotEditable,
		READ,
		READONLY,
		READ_ONLY = READONLY,
		ReadOnly = READONLY,
		Required,
		Show,
		SimpleText,
		SolutionName,
		StaticText,
		StatusBar,
		SupportStart,
		Text,
		Uneditable,
		VIEWONLY,
		Value,
		enabledDisabled
	}

    /// <summary>
    /// Table Flags
    /// </summary>
	public enum FormTableFlags
	{
		Required = 0x0001,
        // Don't use 0x0002 it is the RadioButton flag.
		AutoPostBack = 4,
		CompareRequired = 8,
		DisplayInViews = 16,
		EditModeMandatory = 32,
		Mandatory = 64,
		NONE = 0,
		None = NONE,
		NotEmpty = 256,
		OptionalFlag = 512,
		REQUIRED = Required,
		ReadOnly = 1024,
		ReadOnlyFlag = 2048,
		RequiredField = 4096,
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
		AddForm,
		AddMode,
		ChangeInfo,
		Client,
		Create,
		DISPLAY,
		DataInput,
		Detail,
		Display = DISPLAY,
		DisplayOnly,
		EDIT = Edit,
		EditForm,
		EditMode,
		EditShow,
		FORM_EDIT,
		FORM_NEW,
		FORM_VIEW,
		Input,
		Modify,
		NEW,
		New = NEW,
		Normal,
		OVERVIEW = Overview,
		OverView = Overview,
		OverviewForm,
		Preferences,
		READONLY,
		READ_ONLY = READONLY,
		ReadOnly = READONLY,
		Readonly = READONLY,
		RunTimeSetup,
		SHOW,
		Server,
		Show = SHOW,
		ShowForm,
		Summary,
		Update,
		VIEW,
		View = VIEW,
		ViewOnly,
		add = Add,
		create = Create,
		editable,
		save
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
        GBcycle,
        Bytes,
        DAYS = Days,
        MINUTES,
        MegaBytes,
        MegaBytesPerMonth,
        NONE = None,
        Percent = percent,
        Percentage,
        PlainText,
        SECONDS,
        Seconds = SECONDS,
        Time
    }
}
