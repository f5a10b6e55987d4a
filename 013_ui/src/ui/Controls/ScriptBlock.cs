/*
 * Defines two small enums: a script language, JavaScript or VBScript, and a script location,
 * startup or function declaration.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;

namespace LanmeFen.UI.Controls
{
    public enum ScriptLanguage
    {
        JavaScript,
        VBScript
    };
    public enum ScriptLocation
    {
        StartUp,
        FunctionDeclaration
    };
}
