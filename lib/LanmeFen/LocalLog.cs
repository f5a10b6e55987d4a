using System;

namespace LanmeFen
{
	/// <summary>
	/// The local log under the name the control panel, the plug-ins and the
	/// backends use (LanmeFen.LocalLog): the command-line tools' logger,
	/// Minonex.WinPro.CLI.LocalLog, whose static Log/Info/Warning/Error it inherits.
	/// </summary>
	public class LocalLog : Minonex.WinPro.CLI.LocalLog
	{
	}
}
