namespace Minonex.Services.FileManager
{
	using System;

	/// <summary>The other half of FoldersControl: its labels on each load.</summary>
	public partial class FoldersControl
	{
		private void Page_Load(object sender, EventArgs e)
		{
			InitL18NStrings();
		}
	}
}
