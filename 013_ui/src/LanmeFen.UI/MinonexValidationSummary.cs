/*
 * Validation summary preset with a solid border and the "validation" CSS class.
 */
using System.Web.UI.WebControls;


public class MinonexValidationSummary : ValidationSummary
{
	public MinonexValidationSummary() {
		BorderStyle = BorderStyle.Solid;
		CssClass = "validation";
		}
}
