using System.Windows;

namespace WELROTEC
{
    public static class InsertInfo
    {
        /// <summary>
        /// Shows the message that the application's resources hold under key.
        /// </summary>
        public static void WriteString(string key)
        {
            MessageBox.Show((string)Application.Current.FindResource(key));
        }
    }
}
