using System;
using LanmeFen.UI;

namespace Minonex.CP.Lib.Commands
{
	/// <summary>
	/// A bar of a menu shown as a control panel: its title over the icons of the
	/// commands the login may use. A bar with none of them is not shown.
	/// </summary>
	public class CommandControlPanel : LanmeFen.UI.ControlPanel
	{
		public CommandControlPanel(CommandBar bar)
		{
			Title = bar.Name;
			ControlPanelRow row = AddItemRow();
			bool any = false;
			foreach (Command command in bar.Commands)
			{
				if (!command.Status())
					continue;
				ControlPanelIcon icon = row.AddItem(command.Name, command.Image, command.NavigationUrl);
				icon.Target = command.Target;
				any = true;
			}
			Visible = any;
		}
	}
}
