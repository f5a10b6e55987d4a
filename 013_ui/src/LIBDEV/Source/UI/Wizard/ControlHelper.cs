namespace LanmeFen.UI.Wizard
{
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Tricky implementation class. It sure could have been better.
    /// Ideally the Control class would have a method that allows us to
    /// get/set values, opposed the trial and hope we currently need to do.
    /// </summary>
    internal class ControlHelper
    {
        /// <summary>
        /// Gets the value from the control.
        /// </summary>
        /// <param name="ctrl">the control to get info for</param>
        /// <returns>an object with the appropriate return type</returns>
        public static object GetValue(Control ctrl)
        {
            if (ctrl is CheckBox)
            {
                return ((CheckBox)ctrl).Checked;
            }
            else if (ctrl is RadioButton)
            {
                return ((RadioButton)ctrl).Checked;
            }
            else if (ctrl is TextBox)
            {
                return ((TextBox)ctrl).Text;
            }
			
            return null;
        }

        /// <summary>
        /// Sets the value on the control.
        /// </summary>
        /// <param name="ctrl">the control to set info on</param>
        /// <param name="value">the value to set</param>
        public static void SetValue(Control ctrl, object value)
        {
            if (ctrl is CheckBox)
            {
                ((CheckBox)ctrl).Checked = (bool)value;
				return;
            }
            else if (ctrl is RadioButton)
            {
                ((RadioButton)ctrl).Checked = (bool)value;
				return;
            }
            else if (ctrl is TextBox)
            {
                ((TextBox)ctrl).Text = (string)value;
            }
        }
    }
}
