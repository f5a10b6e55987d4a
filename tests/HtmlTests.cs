/*
 * Builds LanmeFen.UI.Html from strings, tables and WebForms controls joined with +, then checks
 * the two ways it comes out: as rendered markup text, in the order of its parts, or flattened into
 * a list of controls.
 */
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using Xunit;

namespace Minonex.Tests
{
	// Pages build their screens as LanmeFen.UI.Html and hand it to BaseWebForm.SetHtml.
	public class HtmlTests
	{
		/// <summary>
		/// Renders through an HtmlTextWriter over a StringWriter, so the assertions compare plain
		/// markup text.
		/// </summary>
		static string Render(Html html)
		{
			StringWriter text = new StringWriter();
			html.Render(new HtmlTextWriter(text));
			return text.ToString();
		}

		[Fact]
		public void NestedHtmlContainersAndControlsRenderInOrder()
		{
			HtmlStringTable table = new HtmlStringTable();
			table.Title = "Sites";
			table.AddRow("a1", "b&c");
			Label label = new Label();
			label.Text = "end";

			Html html = HtmlUtil.Bold("start") + table + label;

			string output = Render(html);
			Assert.StartsWith("<b>\nstart</b>\n", output);
			Assert.Contains("<td class=head3 >\nSites</td>", output);
			// The cell text "b&c" is expected as written, not entity-encoded.
			Assert.Contains("<td>\nb&c</td>", output);
			Assert.EndsWith("<span>end</span>", output);
			Assert.True(output.IndexOf("Sites") < output.IndexOf("a1"));
		}

		[Fact]
		public void RenderToControlsFlattensEveryPartIntoControls()
		{
			Label label = new Label();
			Html html = new Html("x") + HtmlUtil.Link("y", "/admin/") + label;

			object[] controls = new object[html.RenderToControls().Count];
			html.RenderToControls().CopyTo(controls, 0);

			// The link is more than one control, its opening tag a Literal of its own at index 1;
			// the label is kept as the same object, not copied.
			Assert.Equal(5, controls.Length);
			Assert.Equal("<a href=\"/admin/\" >\n", ((Literal) controls[1]).Text);
			Assert.Same(label, controls[4]);
		}
	}
}
