namespace BillsGenerator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// No startup logic here; the first window comes from StartupUri in App.xaml.
        /// </summary>
        public App()
        {
        }

    }
}
