/*
 * Small layout controls: SurroundWithTag wraps its child controls in one element, and the others
 * emit fixed markup for a non-breaking space, a line break and a vertical spacer div.
 */
using System.Web.UI;

namespace LanmeFen.UI.Controls
{
public class SurroundWithTag : Control
{
    string    _tagname;

    public SurroundWithTag(string tagname)
    {
        _tagname = tagname;
    }

	public SurroundWithTag(string tagname, Control control) : this(tagname)
	{
		Controls.Add(control);
	}

    protected override void Render(HtmlTextWriter writer)
    {
        writer.RenderBeginTag(_tagname);
        base.Render(writer);
        writer.RenderEndTag();
    }
}

public class Nbsp : LiteralControl
{
	public Nbsp() : base("&nbsp;")
	{
	}
}

public class Br : LiteralControl
{
	public Br() : base("<br>")
	{
	}
}

public class SpacerVertical : LiteralControl
{
	public SpacerVertical() : base("<div class=\"spacer-vertical\"></div>")
	{
	}
}

}
