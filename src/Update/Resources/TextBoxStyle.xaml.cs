/*
 * Declares an empty Window subclass whose constructor does nothing.
 */
using System.Windows;

namespace Update.Resources
{
    public class TextBoxStyle : Window
    {
        public TextBoxStyle()
        {
        }
    }
}
