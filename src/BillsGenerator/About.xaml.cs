/*
 * A small window whose only handler closes it when its button is clicked. MainWindow opens a new
 * one from button1_Click.
 */
using System.Windows;

namespace BillsGenerator
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
