using System;
using System.Drawing;

namespace Minonex.CP.Lib.Controls
{
	/// <summary>
	/// One slice of a pie chart: its share of the whole (0 to 1), colour and name.
	/// </summary>
	[Serializable]
	public class Pie
	{
		public double percentage;
		public Color color;
		public string name;

		public Pie(string name, double percentage, Color color)
		{
			this.name = name;
			this.percentage = percentage;
			this.color = color;
		}
	}
}
