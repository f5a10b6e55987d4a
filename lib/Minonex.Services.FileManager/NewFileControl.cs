namespace Minonex.Services.FileManager
{
	using System;

	/// <summary>The other half of NewFileControl: its labels on each load.</summary>
	public partial class NewFileControl
	{
		private void Page_Load(object sender, EventArgs e)
		{
			InitL18NStrings();
		}
	}
}
