using System.Windows;
using System.Windows.Controls;

namespace RALREMEX.Pane
{
    public class CommonDialog : Window
    {
        public void SetText(string title, string text)
        {
            Title = title;
            // The margin pads all four sides of the text.
            Content = new TextBlock { Text = text, Margin = new Thickness(20) };
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
