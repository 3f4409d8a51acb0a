using System.Windows;
using System.Windows.Controls;

namespace WELROTEC
{
    public static class TCvalid
    {
        /// <summary>
        /// True, after showing text, when the box is blank; false when it is filled in.
        /// </summary>
        public static object validTC(object box, string text, token level)
        {
            if (((TextBox)box).Text.Trim() == "")
            {
                MessageBox.Show(text, level.ToString());
                return true;
            }
            return false;
        }
    }
}
