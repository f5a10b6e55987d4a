/*
 * Provides a link row driven by a named command from the global command collection. At prerender
 * it takes the URL, target, visibility and, when needed, the text from that command.
 */
using Minonex.CP.Lib.Commands;
using LanmeFen.UI.Controls;
using System.Web.UI.WebControls;
using System;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    internal class CommandRow : LinkRow
    {
		public CommandRow (string commandName) : this (null, commandName) {}

		public CommandRow(string text, string commandName)
		{
			_commandName = commandName;
			_text = text;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender (e);
			CommandCollection commands = CommandGlobals.Commands;
			Command c = commands[_commandName];
			// The command's name is used only when no text was given, so caller text wins.
			if ((null == _text) || _text == string.Empty)
			{
				Link.Text = c.Name;
			}
			Link.NavigateUrl = c.NavigationUrl;
			Link.Target = c.Target;
			// The row is hidden whenever the command's Status returns false.
			Visible = c.Status();
        }

        private string _commandName;
    }
}
