/*
 * Declares a shortcut that renders a control and says whether a line break follows.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.ShortCut
{
    public interface IShortCut
    {
        Control Render();
        bool LineBreakNeeded { get; }
    }
}
