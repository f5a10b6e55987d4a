using System;

namespace LanmeFen.UI.TreeView
{
	/// <summary>
	/// CommandEventArgs class
	/// </summary>
	public class CommandEventArgs : EventArgs
	{
		private string Name;
		private string newindex;
		private string oldindex;
		private EventArgs e;
		public CommandEventArgs(EventArgs e)
		{
			this.e = e;
		}
		/// <summary>
		/// NewIndex property.
		/// </summary>
		public string NewIndex
		{
			get
			{
				return newindex;
			}
			set
			{
				newindex = value;
			}
		}
		/// <summary>
		/// OldIndex property.
		/// </summary>
		public string OldIndex
		{
			get
			{
				return oldindex;
			}
			set
			{
				oldindex = value;
			}
		}
		/// <summary>
		/// CommandName property.
		/// </summary>
		public string CommandName
		{
			get
			{
				return Name;
			}
			set
			{
				Name = value;
			}
		}
	}

}
