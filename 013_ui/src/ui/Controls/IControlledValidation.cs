/*
 * Declares a read-only flag by which a control reports that it needs validation.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.Controls
{
    public interface IControlledValidation {
        bool NeedsValidation {
            get;
        }
    }
}
